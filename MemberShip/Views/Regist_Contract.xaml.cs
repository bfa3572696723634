/*
 * Runs the sign-up consent step. Tappable labels switch between "○" and "●", and that glyph is the
 * agreement state the completion handler reads later; the check boxes push their state down onto
 * those labels. Showing the terms needs a chosen store code on the shared App.m_Regist_Customer
 * record and loads the terms for that store. Completing sign-up writes the SMS flag and push token
 * onto that record, inserts the member, then swaps the main page for a fresh login page.
 */
using MemberShip.Data;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Regist_Contract : ContentPage
    {

        /// <summary>
        /// Terms cached for the store in termsData.store_code; ShowTerms_Tapped reloads them when
        /// this is null, has empty terms1, or belongs to another store.
        /// </summary>
        TermsData termsData;
        public Regist_Contract()
        {
            InitializeComponent();

            Title = "회원가입(이용약관)";
            //2021/12/02 Statistics Save
            Helper.Insert_MenuClick_History(new DTO_MenuClick_History { PageNM_Eng = "Regist_Contract", PageNM_Kor = "회원가입(이용약관)" });

        }

        /// <summary>
        /// Toggles whichever label was tapped; btn_Complete_Clicked compares the text with "○", so
        /// both glyphs must stay exactly as written here.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            Label label = (Label)sender;
            if (label.Text == "○")
            {
                label.Text = "●";
                label.TextColor = Color.Black;
            }
            else
            {
                label.Text = "○";
                label.TextColor = Color.FromHex("#8F959D");
            }
        }

        /// <summary>
        /// 이용약관 보기 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ShowTerms_Tapped(object sender, EventArgs e)
        {

            // Terms are loaded per store, so without a store code there is nothing to fetch.
            if (string.IsNullOrEmpty(App.m_Regist_Customer.JOIN_STR_ORG_CD))
            {
                Application.Current.MainPage.DisplayAlert("단골매장", "단골매장을 선택하세요", "Ok");
                return;
            }


            // The cache is reused only when terms1 is non-empty and the store still matches; e.g.
            // switching the store from A to B forces a new GetTermsData call.
            if (termsData == null || string.IsNullOrEmpty(termsData.terms1))
            {
                termsData = Helper.GetTermsData(App.m_Regist_Customer.JOIN_STR_ORG_CD);
            }
            else
            {
                if (termsData.store_code != App.m_Regist_Customer.JOIN_STR_ORG_CD)
                    termsData = Helper.GetTermsData(App.m_Regist_Customer.JOIN_STR_ORG_CD);
            }

            // The fetch may still return null or empty terms, so this check repeats after loading.
            if (termsData == null || string.IsNullOrEmpty(termsData.terms1))
            {
                Application.Current.MainPage.DisplayAlert("이용약관", "이용약관 정보가 없습니다.", "Ok");
                return;
            }

            // The second row is the third-party terms.
            Page page = Grid.GetRow((BindableObject)sender) == 1 ? new Terms2Page(termsData) : (Page)new Terms1Page(termsData);
            ((NavigationPage)Application.Current.MainPage).PushAsync(page);
        }

        /// <summary>
        /// 서비스 전체 동의 체크 상태 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_all_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Setting chk_all_service raises its CheckedChanged, which then marks or clears both
            // terms labels, so unticking "all" also withdraws agreements tapped one by one.
            if (chk_all.IsChecked == true)
            {
                chk_all_service.IsChecked = true;
                chk_Marketing.IsChecked = true;
            }
            else
            {
                chk_all_service.IsChecked = false;
                chk_Marketing.IsChecked = false;
            }
        }

        /// <summary>
        /// 이용약관 전체 체크상태 변경
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chk_all_service_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Overwrites any single-label taps, giving both labels the same state.
            if (chk_all_service.IsChecked == true)
            {
                lbl_Terms1.Text = "●";
                lbl_Terms1.TextColor = Color.Black;

                lbl_Terms2.Text = "●";
                lbl_Terms2.TextColor = Color.Black;

            }
            else
            {
                lbl_Terms1.Text = "○";
                lbl_Terms1.TextColor = Color.FromHex("#8F959D");

                lbl_Terms2.Text = "○";
                lbl_Terms2.TextColor = Color.FromHex("#8F959D");
            }
        }

        /// <summary>
        /// 가입완료 클릭시
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_Complete_Clicked(object sender, EventArgs e)
        {

            // Only the exact text "○" blocks sign-up; any other text counts as agreed.
            if (lbl_Terms1.Text == "○")
            {
                Application.Current.MainPage.DisplayAlert("이용약관", "이용약관에 동의 해주세요.", "Ok");
                return;
            }

            if (lbl_Terms2.Text == "○")
            {
                Application.Current.MainPage.DisplayAlert("이용약관", "제3자 정보제공 동의 해주세요.", "Ok");
                return;
            }


            // Marketing consent is stored as the string "1" or "0".
            if (chk_Marketing.IsChecked)
                App.m_Regist_Customer.SMS_RCV_YN = "1";
            else
                App.m_Regist_Customer.SMS_RCV_YN = "0";

            // The push token is set before either insert path so both send it.
            App.m_Regist_Customer.push_token = Constants.FirebaseToken;


            // An empty MSHP_NO means a new member and gets the tablet insert and then the mobile
            // insert; otherwise only the mobile insert runs.
            if (string.IsNullOrEmpty(App.m_Regist_Customer.MSHP_NO))
            {

                //tablet 회원가입(신규)
                var resultPos = Helper.SetCustomerInsert(App.m_Regist_Customer);

                // Any non-empty ErrMsg stops sign-up before the mobile insert, and a failed mobile
                // insert stops it too.
                if (!string.IsNullOrEmpty(resultPos.ErrMsg))
                {
                    Application.Current.MainPage.DisplayAlert("회원가입에러", resultPos.ErrMsg, "Ok");
                    return;
                }
                else
                {
                    //mobile mbr 일괄로가입한다함
                    var resultMobile = Helper.SetCustomerInsertByMobile(App.m_Regist_Customer);
                    // Only the literal status "false" counts as failure; any other value goes on
                    // to completion.
                    if (resultMobile.status == "false")
                    {
                        Application.Current.MainPage.DisplayAlert("확인필요", resultMobile.msg, "Ok");
                        return;
                    }
                    // DisplayAlert is not awaited, so execution reaches the page swap below
                    // without waiting for Ok.
                    Application.Current.MainPage.DisplayAlert("회원가입완료", "회원가입이 완료되었습니다.5분후 사용이 가능합니다. 로그인 화면으로 이동합니다.", "Ok");


                }
            }
            else
            {
                //tablet회원가입(이미가입했으나 어플 삭제)
                var resultMobile = Helper.SetCustomerInsertByMobile(App.m_Regist_Customer);

                // Same "false"-only failure test as the new-member path.
                if (resultMobile.status == "false")
                {
                    Application.Current.MainPage.DisplayAlert("확인필요", resultMobile.msg, "Ok");
                    return;
                }
                else
                {
                    Application.Current.MainPage.DisplayAlert("회원가입완료", "회원가입이 완료되었습니다.", "Ok");
                }
            }



            // Assigning MainPage drops the whole navigation stack, including this page, so the
            // user cannot go back into sign-up.
            Application.Current.MainPage = new NavigationPage(new LoginPage())
            {
                BarBackgroundColor = Color.FromHex("#ffffff"),
                BarTextColor = Color.Black
            };

        }


    }
}
