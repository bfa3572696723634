/*
 * Carries the fields of one delivery request as strings, and each property raises PropertyChanged
 * with its own name right after storing a value. Except ReceiptNum, the property names keep an
 * upper-case, underscore style with short abbreviations, and they are used exactly as written.
 * Each setter notifies unconditionally, so assigning the same value again still signals bound
 * views. Nothing here validates, trims or converts a value: the address, zip code, counts, date
 * and memo are all passed through as given.
 */
using System.ComponentModel;

namespace MemberShip.Model
{
    public class DeliveryRequestModel : INotifyPropertyChanged
    {
        private string _receiptNum;
        private string _dELI_STORE;
        private string _mSHP_NO;
        private string _dELI_DT;
        private string _tT;
        private string _dELI_NM;
        private string _dELI_MOB_NO;
        private string _dELI_ADDR;
        private string _dELI_ADDR_DTL;
        private string _dELI_ZIP_CD;
        private string _dELI_ADDR_TP;
        private string _dELI_BOX_CNT;
        private string _dELI_PACK_CNT;
        private string _dELI_MEMO_DTL;
        private string _regist_KBN;

        /// <summary>
        /// Stays null without subscribers, and every setter checks it with ?. so the model can be
        /// filled before any view binds to it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The only property not written in the upper-case underscore style; it notifies in the
        /// same way as the rest.
        /// </summary>
        public string ReceiptNum
        {
            get => _receiptNum;
            set
            {
                _receiptNum = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReceiptNum)));
            }
        }
        public string DELI_STORE
        {
            get => _dELI_STORE;
            set
            {
                _dELI_STORE = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_STORE)));
            }
        }
        public string MSHP_NO
        {
            get => _mSHP_NO;
            set
            {
                _mSHP_NO = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MSHP_NO)));
            }
        }
        /// <summary>
        /// Held as a string, so its format is whatever the caller assigns, and no date parsing
        /// happens in this model.
        /// </summary>
        public string DELI_DT
        {
            get => _dELI_DT;
            set
            {
                _dELI_DT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_DT)));
            }
        }
        public string TT
        {
            get => _tT;
            set
            {
                _tT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TT)));
            }
        }
        public string DELI_NM
        {
            get => _dELI_NM;
            set
            {
                _dELI_NM = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_NM)));
            }
        }
        public string DELI_MOB_NO
        {
            get => _dELI_MOB_NO;
            set
            {
                _dELI_MOB_NO = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_MOB_NO)));
            }
        }
        /// <summary>
        /// The main address and DELI_ADDR_DTL are separate properties, each notifying on its own,
        /// so setting both raises two events.
        /// </summary>
        public string DELI_ADDR
        {
            get => _dELI_ADDR;
            set
            {
                _dELI_ADDR = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_ADDR)));
            }
        }
        public string DELI_ADDR_DTL
        {
            get => _dELI_ADDR_DTL;
            set
            {
                _dELI_ADDR_DTL = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_ADDR_DTL)));
            }
        }
        /// <summary>
        /// Stored as text, which keeps any leading zeros that would be lost if it were held as a
        /// number.
        /// </summary>
        public string DELI_ZIP_CD
        {
            get => _dELI_ZIP_CD;
            set
            {
                _dELI_ZIP_CD = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_ZIP_CD)));
            }
        }
        public string DELI_ADDR_TP
        {
            get => _dELI_ADDR_TP;
            set
            {
                _dELI_ADDR_TP = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_ADDR_TP)));
            }
        }
        /// <summary>
        /// The box and pack counts are strings; a caller that needs arithmetic must parse them, and
        /// empty or null values are accepted as they are.
        /// </summary>
        public string DELI_BOX_CNT
        {
            get => _dELI_BOX_CNT;
            set
            {
                _dELI_BOX_CNT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_BOX_CNT)));
            }
        }
        public string DELI_PACK_CNT
        {
            get => _dELI_PACK_CNT;
            set
            {
                _dELI_PACK_CNT = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_PACK_CNT)));
            }
        }
        public string DELI_MEMO_DTL
        {
            get => _dELI_MEMO_DTL;
            set
            {
                _dELI_MEMO_DTL = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(DELI_MEMO_DTL)));
            }
        }
        /// <summary>
        /// Assigned and announced like the other fields, with no check on which values are allowed.
        /// </summary>
        public string Regist_KBN
        {
            get => _regist_KBN;
            set
            {
                _regist_KBN = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Regist_KBN)));
            }
        }
    }
}
