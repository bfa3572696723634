/*
 * Shows a member's coffee stamp card as a page: the constructor marks the page busy, starts an
 * asynchronous load and logs the page visit. The load reads the store code and stored member ids,
 * fetches the stamp status on a background thread, fills the title and coupon labels, then builds
 * rows of stamp cells and binds them to the st_Stamp layout. A stored membership number is
 * required; without one the app is sent to the login page instead. The exchange button confirms
 * with the user, issues a coupon through the helper, shows the returned message and reloads the
 * card. SalesEvent_Stamps is shared by the card builder and the resize handler, which rescales the
 * title image and every built row.
 */
using MemberShip.Data;
using MemberShip.Util;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CoffeeStamp : ContentPage
    {

        /// <summary>
        /// Rows of the stamp card, one item per row of up to five cells; null until StampSetting
        /// first runs, and replaced by a new list on each rebuild.
        /// </summary>
        List<DTO_CoffeeStamp_Binding> SalesEvent_Stamps;

        /// <summary>
        /// Data arrives after the constructor returns, because LoadMethod is async void and is not
        /// awaited here.
        /// </summary>
        public CoffeeStamp()
        {
            // The XAML elements must exist before LoadMethod runs, since it writes their text.
            InitializeComponent();
            // Binding to the page itself lets XAML bindings such as IsBusy read the page's own
            // properties.
            this.BindingContext = this;
            // Stays true until the stamp query returns; LoadMethod clears it only on the path that
            // reaches the data.
            this.IsBusy = true;

            // Runs until its first await and then returns, so the visit log below is written while
            // the stamp query is still in flight.
            LoadMethod();

            // Records the visit under an English and a Korean page name.
            DTO_MenuClick_History _MenuClick_History = new DTO_MenuClick_History()
            {
                PageNM_Eng = "CoffeeStamp",
                PageNM_Kor = "커피스탬프",
            };
            // Runs on the UI thread, in the constructor, once per page instance.
            Helper.Insert_MenuClick_History(_MenuClick_History);
        }
        /// <summary>
        /// Runs inside Task.Run, off the UI thread; it only reads settings and calls the helper,
        /// touching no UI element.
        /// </summary>
        DTO_CoffeeStamp Select_CoffeeStamp()
        {
            // Store code comes from the logged-in customer held in Constants; this line needs
            // LoginCustomer to be set.
            string StoreCode = Constants.LoginCustomer.JOIN_STR_ORG_CD;
            // Both ids fall back to an empty string when nothing has been stored.
            string LoginId = Preferences.Get("LoginId", "");
            string mshpNO = Preferences.Get("MshpNo", "");

            // The returned object's ItemUnit, CPON_Cnt and Remainder_Cnt drive every label and
            // cell drawn by LoadMethod and StampSetting.
            return Helper.Select_CoffeeStamp(StoreCode, LoginId, mshpNO);
        }
        /// <summary>
        /// Called from the constructor and again after a coupon exchange; as async void, neither
        /// caller waits for it, and an exception after an await is not returned to them.
        /// </summary>
        private async void LoadMethod()
        {
            // Checked before any query is made, so no stamp request is sent for a user without a
            // membership number.
            if (string.IsNullOrEmpty(Preferences.Get("MshpNo", "")))
            {
                // Replaces the whole navigation stack with the login page; IsBusy is left true
                // because the method returns here.
                Application.Current.MainPage = new NavigationPage(new LoginPage());
                return;
            }

            // The helper call runs on a thread-pool thread; after the await the method continues
            // in the page's context, where the labels are set.
            DTO_CoffeeStamp _DTO_CoffeeStamp = await Task.Run(() =>
            {
                return Select_CoffeeStamp();
            });

            // Cleared before the labels are filled, on both the empty-event and the normal path.
            IsBusy = false;

            // An empty ItemUnit means there is no active stamp event; the card is then not
            // rebuilt, so rows from an earlier load stay bound.
            if (string.IsNullOrEmpty(_DTO_CoffeeStamp.ItemUnit))
            {
                // The stamp count in the title is fixed at zero on this path.
                lbl_TitleMsg.Text = "스탬프가 " +  "0" + "개 모이면 커피쿠폰이 1개씩 생겨요!";
                lbl_CuponCnt.Text = "●쿠폰: 0개";
                // The event period label keeps only its caption; no dates are written on this
                // path.
                lbl_EventDate.Text = "행사 기간 : ";
                // Awaited, so the method ends only after the user closes the alert.
                await DisplayAlert("", "진행중인 이벤트가 없습니다!", "닫기");
            }
            else
            {
                // ItemUnit is shown as received, the same string that StampSetting later turns
                // into the number of cells.
                lbl_TitleMsg.Text = "스탬프가 " + _DTO_CoffeeStamp.ItemUnit + "개 모이면 커피쿠폰이 1개씩 생겨요!";
                // CPON_Cnt is concatenated unchanged into the coupon label.
                lbl_CuponCnt.Text = "● 받을 수 있는 쿠폰 : " + _DTO_CoffeeStamp.CPON_Cnt  + "개";
                // Rows are built only when an event exists.
                StampSetting(_DTO_CoffeeStamp);

            }
        }
        /// <summary>
        /// Builds the zig-zag card for one set of ItemUnit stamps. Cells are numbered 1..ItemUnit
        /// in stampNo. Rows hold five cells. Even rows (isReverseRow false) fill slots 1→5, and odd rows
        /// fill slots 5→1, so the path snakes down the card. The last cell, number ItemUnit, is the
        /// coupon cell. Cells numbered up to Remainder_Cnt are drawn as stamped. Example: ItemUnit
        /// 12 and Remainder_Cnt 7. Row 1 holds 1-5 in slots 1-5. Row 2 holds 6-10 in slots 5-1. Row
        /// 3 holds 11 and 12 in slots 1-2, with 12 being the coupon cell. Cells 1-7 are filled.
        /// </summary>
        void StampSetting(DTO_CoffeeStamp _CoffeeStamp)
        {
            // Fallback used while App.ScreenWidth is 10 or less.
            double rowHeight = 200;

            // Five cells share the width left after 90 units are set aside; for a width of 390
            // that is (390 - 90) / 5 = 60.
            if (App.ScreenWidth > 10)
                rowHeight = (App.ScreenWidth - 90) / 5;

            // A fresh list on each call, so a reload draws the card from scratch.
            SalesEvent_Stamps = new List<DTO_CoffeeStamp_Binding>();
            // stampNo is the 1-based stamp number across the whole card. numberIndex counts toward
            // itemUnit to find the coupon cell. cuponOrder numbers the coupon cells. isReverseRow flags a
            // right-to-left row.
            int stampNo = 0;
            int numberIndex = 0;
            int cuponOrder = 0;
            bool isReverseRow = false;
            // Parsed once; the same number sets the cell count, the coupon test and, through the
            // loop start below, the number of rows.
            int itemUnit = Function_Util.ConvertInt(_CoffeeStamp.ItemUnit);
            // j counts the cells still to place, minus one. Each placed cell uses one value of j:
            // the first slot of a row uses the current j, every further slot does its own j--
            // first, and the loop's j-- moves to the next row. With ItemUnit 12 this gives three
            // rows of 5, 5 and 2 cells.
            for (int j = Function_Util.ConvertInt(_CoffeeStamp.ItemUnit) - 1; j >= 0; j--)
            {
                // Slots of this item that are not reached keep the DTO's default values.
                var item = new DTO_CoffeeStamp_Binding();

                // Every row gets the same height; OnSizeAllocated later overwrites it when the
                // size changes.
                item.RowHeight = rowHeight;

                // Rows alternate in direction, starting with a left-to-right row.
                if (!isReverseRow)
                {
                    // This test always holds, because the loop condition has just checked j >= 0,
                    // so the first slot of a row is always filled.
                    if (j >= 0)
                    {
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_1 = stampNo.ToString();
                        // Cells number exactly ItemUnit, so numberIndex reaches itemUnit only at
                        // the last cell; the card has one coupon cell and cuponOrder ends at 1.
                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            // The coupon is shown as ready only when Remainder_Cnt equals this
                            // cell's number exactly; with ItemUnit 10, a Remainder_Cnt of 10 shows
                            // it ready, while 11 fills cells 1-9 and leaves the coupon cell off.
                            if ( Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)  //커피 쿠폰 , 스탬프 카운팅 이미지 출력
                            {
                                item.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_1 = "#B87A58";
                                item.Stamp_BorderColor_1 = "#B87A58";
                                item.Stamp_Cupon_KBN_1 = "coupon_get";
                            }
                            else  //커피 쿠폰 , 스탬프 카운팅 이미지 출력
                            {
                                item.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_1 = "#FFFFFF";
                                item.Stamp_BorderColor_1 = "#7581F0";
                                item.Stamp_Cupon_KBN_1 = "coupon_off";
                            }
                                
                            item.Stamp_CuponOrderBy_1 = cuponOrder.ToString();
                            // A coupon cell shows its image in place of the number text.
                            item.Stamp_TextVisible_1 = false;
                            item.Stamp_Cupon_Visible_1 = true;
                            // Resetting would let a second coupon cell appear after another
                            // itemUnit cells, which cannot happen within one card.
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_1 = true;
                            item.Stamp_Cupon_Visible_1 = false;
                            // A numbered cell is drawn as stamped when its number is at most
                            // Remainder_Cnt; with Remainder_Cnt 7, cells 1-7 are filled and 8
                            // onwards stay white.
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_1 = "#FFFFFF";
                                item.Stamp_BackColor_1 = "#D2B17B";
                                item.Stamp_BorderColor_1 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_1 = "#BCBBBB";
                                item.Stamp_BackColor_1 = "#FFFFFF";
                                item.Stamp_BorderColor_1 = "#7581F0";
                            }

                        }
                            
                        if (j - 1 >= 0)
                            item.Stamp_Line_Horizontal_Visible_1 = true;
                        else
                            item.Stamp_Line_Horizontal_Visible_1 = false;
                    }


                    // A slot is filled only while cells remain; with ItemUnit 12 the third row
                    // stops after slot 2, leaving slots 3-5 empty.
                    if (j - 1 >= 0)
                    {
                        // Takes the next cell's j before numbering it, so j stays equal to the
                        // number of cells still to place after this one.
                        j--;
                        stampNo++;
                        numberIndex++;
                        // The slot holds the cell's number as text across the whole card, so the
                        // sixth cell shows 6 even in the second row.
                        item.Stamp_IDX_2 = stampNo.ToString();

                        // Same coupon test as slot 1; with ItemUnit 2 this slot is the coupon
                        // cell.
                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_2 = "#B87A58";
                                item.Stamp_BorderColor_2 = "#B87A58";
                                item.Stamp_Cupon_KBN_2 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_2 = "#FFFFFF";
                                item.Stamp_BorderColor_2 = "#7581F0";
                                item.Stamp_Cupon_KBN_2 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_2 = cuponOrder.ToString();
                            item.Stamp_TextVisible_2 = false;
                            item.Stamp_Cupon_Visible_2 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_2 = true;
                            item.Stamp_Cupon_Visible_2 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_2 = "#FFFFFF";
                                item.Stamp_BackColor_2 = "#D2B17B";
                                item.Stamp_BorderColor_2 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_2 = "#BCBBBB";
                                item.Stamp_BackColor_2 = "#FFFFFF";
                                item.Stamp_BorderColor_2 = "#7581F0";
                            }
                        }

                        // Hidden when this slot holds the last cell; with ItemUnit 2 that is here.
                        if (j - 1 >= 0)
                            item.Stamp_Line_Horizontal_Visible_2 = true;
                        else
                            item.Stamp_Line_Horizontal_Visible_2 = false;

                    }
                    // Third slot of a left-to-right row, filled the same way as slot 2.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_3 = stampNo.ToString();


                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_3 = "#B87A58";
                                item.Stamp_BorderColor_3 = "#B87A58";
                                item.Stamp_Cupon_KBN_3 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_3 = "#FFFFFF";
                                item.Stamp_BorderColor_3 = "#7581F0";
                                item.Stamp_Cupon_KBN_3 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_3 = cuponOrder.ToString();
                            item.Stamp_TextVisible_3 = false;
                            item.Stamp_Cupon_Visible_3 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_3 = true;
                            item.Stamp_Cupon_Visible_3 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_3 = "#FFFFFF";
                                item.Stamp_BackColor_3 = "#D2B17B";
                                item.Stamp_BorderColor_3 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_3 = "#BCBBBB";
                                item.Stamp_BackColor_3 = "#FFFFFF";
                                item.Stamp_BorderColor_3 = "#7581F0";
                            }
                        }

                        if (j - 1 >= 0)
                            item.Stamp_Line_Horizontal_Visible_3 = true;
                        else
                            item.Stamp_Line_Horizontal_Visible_3 = false;

                    }

                    // Fourth slot of a left-to-right row.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_4 = stampNo.ToString();


                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_4 = "#B87A58";
                                item.Stamp_BorderColor_4 = "#B87A58";
                                item.Stamp_Cupon_KBN_4 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_4 = "#FFFFFF";
                                item.Stamp_BorderColor_4 = "#7581F0";
                                item.Stamp_Cupon_KBN_4 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_4 = cuponOrder.ToString();
                            item.Stamp_TextVisible_4 = false;
                            item.Stamp_Cupon_Visible_4 = true;

                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_4 = true;
                            item.Stamp_Cupon_Visible_4 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_4 = "#FFFFFF";
                                item.Stamp_BackColor_4 = "#D2B17B";
                                item.Stamp_BorderColor_4 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_4 = "#BCBBBB";
                                item.Stamp_BackColor_4 = "#FFFFFF";
                                item.Stamp_BorderColor_4 = "#7581F0";
                            }
                        }

                        if (j - 1 >= 0)
                            item.Stamp_Line_Horizontal_Visible_4 = true;
                        else
                            item.Stamp_Line_Horizontal_Visible_4 = false;
                    }

                    // Slot 5 ends a left-to-right row and sets no horizontal line, because there
                    // is no slot to its right.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_5 = stampNo.ToString();

                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_5 = "#B87A58";
                                item.Stamp_BorderColor_5 = "#B87A58";
                                item.Stamp_Cupon_KBN_5 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_5 = "#FFFFFF";
                                item.Stamp_BorderColor_5 = "#7581F0";
                                item.Stamp_Cupon_KBN_5 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_5 = cuponOrder.ToString();
                            item.Stamp_TextVisible_5 = false;
                            item.Stamp_Cupon_Visible_5 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_5 = true;
                            item.Stamp_Cupon_Visible_5 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_5 = "#FFFFFF";
                                item.Stamp_BackColor_5 = "#D2B17B";
                                item.Stamp_BorderColor_5 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_5 = "#BCBBBB";
                                item.Stamp_BackColor_5 = "#FFFFFF";
                                item.Stamp_BorderColor_5 = "#7581F0";
                            }
                        }

                        // When cells remain, the path turns down from this row's right end into
                        // the next row's slot 5.
                        if (j - 1 >= 0)
                        {
                            // In this branch isReverseRow is false, so only the right vertical
                            // line is ever turned on here.
                            if (isReverseRow) //3,4번짼 도장 세로 경로
                            {
                                item.Stamp_Line_Vertical_Left_Visible = true;
                                item.Stamp_Line_Vertical_Right_Visible = false;
                            }
                            else //1,2번째 도장 세로 경로
                            {
                                item.Stamp_Line_Vertical_Left_Visible = false;
                                item.Stamp_Line_Vertical_Right_Visible = true;
                            }
                        }
                        else
                        {
                            item.Stamp_Line_Vertical_Left_Visible = false;
                            item.Stamp_Line_Vertical_Right_Visible = false;
                        }
                    }
                    // Added whether or not all five slots were filled.
                    SalesEvent_Stamps.Add(item);
                }
                else
                {
                    // Right-to-left row: it starts in slot 5, directly under the previous row's
                    // slot 5. The test always holds here, for the same reason as in the other
                    // branch.
                    if (j >= 0)
                    {
                        stampNo++;
                        numberIndex++;
                        // With ItemUnit 12, the second row's slot 5 holds 6.
                        item.Stamp_IDX_5 = stampNo.ToString();
                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_5 = "#B87A58";
                                item.Stamp_BorderColor_5 = "#B87A58";
                                item.Stamp_Cupon_KBN_5 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_5 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_5 = "#FFFFFF";
                                item.Stamp_BorderColor_5 = "#7581F0";
                                item.Stamp_Cupon_KBN_5 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_5 = cuponOrder.ToString();
                            item.Stamp_TextVisible_5 = false;
                            item.Stamp_Cupon_Visible_5 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_5 = true;
                            item.Stamp_Cupon_Visible_5 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_5 = "#FFFFFF";
                                item.Stamp_BackColor_5 = "#D2B17B";
                                item.Stamp_BorderColor_5 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_5 = "#BCBBBB";
                                item.Stamp_BackColor_5 = "#FFFFFF";
                                item.Stamp_BorderColor_5 = "#7581F0";
                            }
                        }
                    }

                    // Remaining slots are filled right to left, 4, 3, 2, then 1.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_4 = stampNo.ToString();

                        // Same coupon test as in left-to-right rows; with ItemUnit 7 the coupon
                        // lands here, in the second row's slot 4.
                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_4 = "#B87A58";
                                item.Stamp_BorderColor_4 = "#B87A58";
                                item.Stamp_Cupon_KBN_4 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_4 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_4 = "#FFFFFF";
                                item.Stamp_BorderColor_4 = "#7581F0";
                                item.Stamp_Cupon_KBN_4 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_4 = cuponOrder.ToString();
                            item.Stamp_TextVisible_4 = false;
                            item.Stamp_Cupon_Visible_4 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_4 = true;
                            item.Stamp_Cupon_Visible_4 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_4 = "#FFFFFF";
                                item.Stamp_BackColor_4 = "#D2B17B";
                                item.Stamp_BorderColor_4 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_4 = "#BCBBBB";
                                item.Stamp_BackColor_4 = "#FFFFFF";
                                item.Stamp_BorderColor_4 = "#7581F0";
                            }
                        }

                        item.Stamp_Line_Horizontal_Visible_4 = true;
                    }

                    // Slot 3 takes the next cell only if one remains.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_3 = stampNo.ToString();


                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_3 = "#B87A58";
                                item.Stamp_BorderColor_3 = "#B87A58";
                                item.Stamp_Cupon_KBN_3 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_3 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_3 = "#FFFFFF";
                                item.Stamp_BorderColor_3 = "#7581F0";
                                item.Stamp_Cupon_KBN_3 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_3 = cuponOrder.ToString();
                            item.Stamp_TextVisible_3 = false;
                            item.Stamp_Cupon_Visible_3 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_3 = true;
                            item.Stamp_Cupon_Visible_3 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_3 = "#FFFFFF";
                                item.Stamp_BackColor_3 = "#D2B17B";
                                item.Stamp_BorderColor_3 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_3 = "#BCBBBB";
                                item.Stamp_BackColor_3 = "#FFFFFF";
                                item.Stamp_BorderColor_3 = "#7581F0";
                            }
                        }

                        item.Stamp_Line_Horizontal_Visible_3 = true;
                    }

                    // Slot 2 of a right-to-left row.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;
                        numberIndex++;
                        item.Stamp_IDX_2 = stampNo.ToString();

                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_2 = "#B87A58";
                                item.Stamp_BorderColor_2 = "#B87A58";
                                item.Stamp_Cupon_KBN_2 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_2 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_2 = "#FFFFFF";
                                item.Stamp_BorderColor_2 = "#7581F0";
                                item.Stamp_Cupon_KBN_2 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_2 = cuponOrder.ToString();
                            item.Stamp_TextVisible_2 = false;
                            item.Stamp_Cupon_Visible_2 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_2 = true;
                            item.Stamp_Cupon_Visible_2 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_2 = "#FFFFFF";
                                item.Stamp_BackColor_2 = "#D2B17B";
                                item.Stamp_BorderColor_2 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_2 = "#BCBBBB";
                                item.Stamp_BackColor_2 = "#FFFFFF";
                                item.Stamp_BorderColor_2 = "#7581F0";
                            }

                        }


                        item.Stamp_Line_Horizontal_Visible_2 = true;
                    }
                    // Slot 1 ends a right-to-left row.
                    if (j - 1 >= 0)
                    {
                        j--;
                        stampNo++;

                        numberIndex++;
                        item.Stamp_IDX_1 = stampNo.ToString();

                        if (itemUnit == numberIndex)
                        {   //1개당 스탬프 갯수와 맞을 시  도장, 스탬프 갯수 초기화
                            cuponOrder ++ ;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) == stampNo)
                            {
                                item.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_on.png"); //쿠폰받기 - 회색포인트
                                item.Stamp_BackColor_1 = "#B87A58";
                                item.Stamp_BorderColor_1 = "#B87A58";
                                item.Stamp_Cupon_KBN_1 = "coupon_get";
                            }
                            else
                            {
                                item.Stamp_Image_1 = ImageSource.FromResource("MemberShip.Image.btn_stamp_coupon_coffee_off.png");    //쿠폰 - 회색포인트
                                item.Stamp_BackColor_1 = "#FFFFFF";
                                item.Stamp_BorderColor_1 = "#7581F0";
                                item.Stamp_Cupon_KBN_1 = "coupon_off";
                            }

                            item.Stamp_CuponOrderBy_1 = cuponOrder.ToString();
                            item.Stamp_TextVisible_1 = false;
                            item.Stamp_Cupon_Visible_1 = true;
                            numberIndex = 0;
                        }
                        else
                        {
                            item.Stamp_TextVisible_1 = true;
                            item.Stamp_Cupon_Visible_1 = false;
                            if (Function_Util.ConvertInt(_CoffeeStamp.Remainder_Cnt) >= stampNo)
                            {
                                item.Stamp_TextColor_1 = "#FFFFFF";
                                item.Stamp_BackColor_1 = "#D2B17B";
                                item.Stamp_BorderColor_1 = "#D2B17B";
                            }
                            else
                            {
                                item.Stamp_TextColor_1 = "#BCBBBB";
                                item.Stamp_BackColor_1 = "#FFFFFF";
                                item.Stamp_BorderColor_1 = "#7581F0";
                            }
                        }

                        item.Stamp_Line_Horizontal_Visible_1 = true;

                        // When cells remain, the path turns down from this row's left end into the
                        // next row's slot 1.
                        if (j - 1 >= 0)
                        {
                            // In this branch isReverseRow is true, so only the left vertical line
                            // is ever turned on here.
                            if (isReverseRow) //3,4번째 도장 세로 경로
                            {
                                item.Stamp_Line_Vertical_Left_Visible = true;
                                item.Stamp_Line_Vertical_Right_Visible = false;
                            }
                            else    //1,2번째 도장 세로 경로
                            {
                                item.Stamp_Line_Vertical_Left_Visible = false;
                                item.Stamp_Line_Vertical_Right_Visible = true;
                            }
                        }
                        else
                        {
                            item.Stamp_Line_Vertical_Left_Visible = false;
                            item.Stamp_Line_Vertical_Right_Visible = false;
                        }
                    }

                    // The row is added even when it ended before slot 1.
                    SalesEvent_Stamps.Add(item);
                }

                // Switches direction for the next row, which gives the snake pattern.
                if (isReverseRow)
                    isReverseRow = false;
                else
                    isReverseRow = true;
            }

            // Each list item becomes one instance of the layout's item template.
            BindableLayout.SetItemsSource(st_Stamp, SalesEvent_Stamps);
            // The layout's own binding context is set to the list as well.
            st_Stamp.BindingContext = SalesEvent_Stamps;
        }
        /// <summary>
        /// Returns value as a percentage of total, rounded to decimalplaces digits; for 7, 12, 1 it
        /// gives 58.3. A total of zero yields Infinity, or NaN for a zero value, because the
        /// division uses doubles.
        /// </summary>
        double GetPercentage(double value, double total, int decimalplaces)
        {
            return Math.Round(value * 100 / total, decimalplaces);
        }

        /// <summary>
        /// Opens the coupon list page on top of the app's main page.
        /// </summary>
        private void btn_MoveToCupon_Clicked(object sender, EventArgs e)
        {
            // The navigation task is not awaited, so the handler returns at once.
            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new CuponList(), false);
        }
        /// <summary>
        /// Confirms with the user, asks the helper to turn stamps into a coupon, shows its message,
        /// then reloads the card.
        /// </summary>
        private async void btn_CuponReceive_Clicked(object sender, EventArgs e)
        {
            // Read before the prompt; these are the same three values Select_CoffeeStamp reads.
            string StoreCode = Constants.LoginCustomer.JOIN_STR_ORG_CD;
            string LoginId = Preferences.Get("LoginId", "");
            string mshpNo = Preferences.Get("MshpNo", "");

            bool isConfirm = await DisplayAlert("쿠폰발행", "스탬프를 커피 쿠폰으로 교환 하시겠습니까?", "네", "아니요");
            // Nothing is sent to the helper unless the user confirms.
            if (isConfirm == false)
                return;

            // Set true here; the reload started below clears it once it reaches the data.
            IsBusy = true;

            // The exchange call runs on a thread-pool thread so the UI thread stays free while it
            // runs.
            DTO_CoffeeStamp _DTO_CoffeeStamp = await Task.Run(() =>
            {
                return Helper.Insert_CoffeeStamp(StoreCode, LoginId, mshpNo);

            });

            // ProcessMsg is shown as returned, whatever the outcome.
            await DisplayAlert("쿠폰발행", _DTO_CoffeeStamp.ProcessMsg, "닫기");

            // Not awaited; the reload fetches the new counts and, when an event exists, builds a
            // new card.
            LoadMethod();

        }

        /// <summary>
        /// Runs whenever the page is given a size, which can be before or after the stamp data has
        /// loaded.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            // The base call goes first so the page's layout is updated before the sizes below are
            // set.
            base.OnSizeAllocated(width, height);
            // Any exception while resizing is caught and dropped, so the handler always returns
            // normally.
            try
            {
                // Width and height of the title background image, used only for its aspect ratio.
                double titleImageWidth = 1024;
                double titleImageHeight = 854;



                // Keeps the image's aspect ratio at the new width; for a width of 390 the height
                // is 390 / 1024 * 854 = 325.25.
                img_title_bg.HeightRequest = width / titleImageWidth * titleImageHeight;


                // The null check covers a size change that arrives before the first card has been
                // built.
                if (SalesEvent_Stamps != null)
                {
                    double rowHeight = 200;

                    // The gate reads App.ScreenWidth while the height uses the width passed in, so
                    // the fallback of 200 applies only while App.ScreenWidth is 10 or less.
                    if (App.ScreenWidth > 10)
                        rowHeight = (width - 90) / 5;

                    // Every row gets the new height, the same formula StampSetting used when it
                    // built the rows.
                    for (int n = 0; n < SalesEvent_Stamps.Count; n++)
                    {
                        SalesEvent_Stamps[n].RowHeight = rowHeight;
                    }
                }




            }
            catch
            {

            }
        }
    }
}
