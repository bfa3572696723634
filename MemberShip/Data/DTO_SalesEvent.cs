/*
 * Models a sales event as a head record that holds lists of detail rows and coupons, plus a
 * separate shape for giving out a single coupon. Only the detail row raises change notices, and
 * only when RowHeight_1 changes value; every other member is a plain property, so bound views do
 * not see later edits to them. Detail rows carry an unnumbered set of image, name, price and
 * colour fields plus three numbered sets of the same kinds.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MemberShip.Data
{
    public class DTO_SalesEvent_Head
    {
        public string MSHP_NO { get; set; }

        public string EventNum { get; set; }
        public string EventNM { get; set; }
        public string Title { get; set; }
        public string StoreCode { get; set; }
        public string ST_DT { get; set; }
        public string ED_DT { get; set; }
        public string UseYN { get; set; }
        public string SkuNM_UseYN { get; set; }
        public string ItemUnit { get; set; }
        public string CuponCnt { get; set; }
        public string DataKBN { get; set; }

        /// <summary>
        /// Null until assigned, because no initializer creates the list; callers must check before
        /// iterating or adding.
        /// </summary>
        public List<DTO_SalesEvent_Detail> SalesEvent_Details { get; set; }

        /// <summary>
        /// Also null until assigned, like SalesEvent_Details.
        /// </summary>
        public List<DTO_SalesEvent_Cupon> SalesEvent_Cupons { get; set; }

        public string ErrMsg { get; set; }
    }

    public class DTO_SalesEvent_Detail : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the calling member's name, so the RowHeight_1
        /// setter raises a notice for "RowHeight_1" without passing the name itself.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscriber the event field is null, so this check keeps the call from
            // throwing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public string Cpon_NO { get; set; }
        public string SkuCode { get; set; }
        public string SkuFullNM { get; set; }
        public string SalPrice { get; set; }
        public string ImageUrl { get; set; }
        public string OrderNum { get; set; }
        public string PurchaseKBN { get; set; }

        private GridLength rowHeight_1;
        public GridLength RowHeight_1
        {
            get { return rowHeight_1; }
            set
            {
                // Compares only Value, not GridUnitType: going from 60 absolute to 60 star keeps
                // the old length and raises nothing, while going from 60 to 80 stores the new
                // length and raises the notice.
                if (rowHeight_1.Value != value.Value)
                {
                    rowHeight_1 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Plain auto-property: setting it raises no change notice, unlike RowHeight_1.
        /// </summary>
        public GridLength RowHeight_2 { get; set; }
        public string SKUNM_TextColor { get; set; }
        public string Price_TextColor { get; set; }
        public bool Complete_Visible { get; set; }
        public string ImageUrl_1 { get; set; }
        public string SkuFullNM_1 { get; set; }
        public string SalPrice_1 { get; set; }
        public string SKUNM_TextColor_1 { get; set; }
        public string Price_TextColor_1 { get; set; }
        public string ImageBackColor_1 { get; set; }
        public bool Complete_Visible_1 { get; set; }
        public string ImageUrl_2 { get; set; }
        public string SkuFullNM_2 { get; set; }
        public string SalPrice_2 { get; set; }
        public string SKUNM_TextColor_2 { get; set; }
        public string Price_TextColor_2 { get; set; }
        public string ImageBackColor_2 { get; set; }
        public bool Complete_Visible_2 { get; set; }
        public string ImageUrl_3 { get; set; }
        public string SkuFullNM_3 { get; set; }
        public string SalPrice_3 { get; set; }
        public string SKUNM_TextColor_3 { get; set; }
        public string Price_TextColor_3 { get; set; }
        /// <summary>
        /// Only the third image background has a default (white); the first two start null.
        /// </summary>
        public string ImageBackColor_3 { get; set; } = "#FFFFFF";
        public bool Complete_Visible_3 { get; set; }
    }

    public class DTO_SalesEvent_Cupon
    {
        public string EventNum { get; set; }
        public string StoreCode { get; set; }
        public string CPON_NO { get; set; }
        public string CuponNM { get; set; }
        public string OrderNum { get; set; }
        public string CustomCuponKBN { get; set; }
        /// <summary>
        /// Received state is text, so checks compare strings rather than test a bool.
        /// </summary>
        public string CPON_ReceiveYN { get; set; }
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
    }

    public class DTO_SalesEvent_GivingSingle
    {
        public string EventNum { get; set; }
        public string StoreCode { get; set; }
        public string CPON_NO { get; set; }
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        public string CuponGroupNM { get; set; }
        /// <summary>
        /// Kept alongside the identifiers, so one instance can hold both the ids for a single
        /// coupon and a result text.
        /// </summary>
        public string ProcessMsg { get; set; }
    }
}
