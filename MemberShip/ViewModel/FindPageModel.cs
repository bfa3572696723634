/*
 * Backs the find-ID and find-password screens. FindIdCommand sends the entered name and number to
 * Helper and shows the returned ID in FindId. Password lookup uses two commands:
 * CertificationNumberCommand asks Helper to send an SMS for the entered member ID. FindPwCommand
 * then checks that the ID, name and code are filled and puts Helper's reply into FindPw.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using MemberShip.Data;

namespace MemberShip.ViewModel
{
    public class FindPageModel : BaseViewModel
    {
        #region 프로퍼티

        public ICommand FindIdCommand => new Command(OnFindId);
        public ICommand FindPwCommand => new Command(OnFindPw);
        public ICommand CertificationNumberCommand => new Command(OnCertificationNumber);
        
        private string findId_NM;
        public string FindId_NM
        {
            get { return findId_NM; }
            set { findId_NM = value;
                OnPropertyChanged(nameof(FindId_NM));
            }
        }

        private string findId_NO;

        public string FindId_NO
        {
            get { return findId_NO; }
            set { findId_NO = value;
                OnPropertyChanged(nameof(FindId_NO));
            }
        }

        private string findPw_ID;

        public string FindPw_ID
        {
            get { return findPw_ID; }
            set { findPw_ID = value;
                OnPropertyChanged(nameof(FindPw_ID));
            }
        }

        private string findPw_NM;

        public string FindPw_NM
        {
            get { return findPw_NM; }
            set { findPw_NM = value;
                OnPropertyChanged(nameof(FindPw_NM));
            }
        }

        private string findPw_NO;

        public string FindPw_NO
        {
            get { return findPw_NO; }
            set { findPw_NO = value;
                OnPropertyChanged(nameof(FindPw_NO));
            }
        }

        private string findId;

        public string FindId
        {
            get { return findId; }
            set { findId = value;
                OnPropertyChanged(nameof(FindId));
            }
        }

        private string findPw;

        public string FindPw
        {
            get { return findPw; }
            set { findPw = value;
                OnPropertyChanged(nameof(FindPw));
            }
        }

        private string auth_code;

        public string Auth_code
        {
            get { return auth_code; }
            set { auth_code = value;
                OnPropertyChanged(nameof(Auth_code));
            }
        }

        #endregion Properties

        public FindPageModel()
        {
        }


        private void OnFindId()
        {
            // Spaces are removed from the name before lookup; a null name passes through as null,
            // and the number is sent unchanged.
            this.FindId = Helper.GetFindId(FindId_NM?.Replace(" ", ""), FindId_NO);
        }
        private void OnCertificationNumber()
        {
            // Only the member ID is sent; the name and code fields are not used at this step.
            var result = Helper.SendFindPwSMS(new SendSMSFindPwData()
            {
                mem_id = this.FindPw_ID
            });

            // Status "false" means the send failed and msg carries the reason; any other status is
            // treated as sent. Neither alert is awaited.
            if (result.status == "false")
            {
                Application.Current.MainPage.DisplayAlert("인증번호에러", result.msg, "Ok");
            }
            else
            {
                Application.Current.MainPage.DisplayAlert("인증번호확인", "인증번호를 발송되었습니다.", "Ok");
            }
        }

        
        private void OnFindPw()
        {
            // Checks run in the order ID, name, code and stop at the first empty one.
            if (string.IsNullOrEmpty(FindPw_ID))
            {
                Application.Current.MainPage.DisplayAlert("Menu", "회원아이디(핸드폰번호)를 입력하세요", "Ok");
                return;
            }
             

            if (string.IsNullOrEmpty(FindPw_NM))
            {
                Application.Current.MainPage.DisplayAlert("Menu", "회원이름을 입력하세요", "Ok");
                return;
            }

            if (string.IsNullOrEmpty(Auth_code))
            {
                Application.Current.MainPage.DisplayAlert("Menu", "인증코드를 입력하세요", "Ok");
                return;
            }

            // The name has its spaces removed as in OnFindId; the ID and code go to Helper
            // unchanged.
            this.FindPw = Helper.GetFindPw(FindPw_ID, FindPw_NM.Replace(" ", ""), Auth_code);
        }
    }
}
