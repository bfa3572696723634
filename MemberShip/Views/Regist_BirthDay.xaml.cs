/*
 * Birth-date step of member registration: prefills the picker from the shared registration
 * customer, stores the pick as yyyyMMdd on Next, then opens the contract page. The label doubles
 * as a flag that a date was actually chosen.
 */
using MemberShip.Util;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Regist_BirthDay : ContentPage
    {
        public Regist_BirthDay()
        {
            InitializeComponent();

            if (App.m_Regist_Customer != null)
            {
                if (!string.IsNullOrEmpty(Function_Util.DaySet_NoMSG(App.m_Regist_Customer.BIRTHDAY)))
                {
                    // A non-empty result of Function_Util.DaySet_NoMSG is parsed; filling the
                    // label marks the stored birthday as chosen.
                    datBirth.Date = DateTime.Parse(Function_Util.DaySet_NoMSG(App.m_Regist_Customer.BIRTHDAY));
                    lbl_Birth.Text = datBirth.Date.ToString("yyyy-MM-dd");
                }
            }

            if (String.IsNullOrEmpty(lbl_Birth.Text))
            {
                // The picker defaults to January 1st of the year 44 years back, so year Y gives
                // (Y-44)-01-01, but the label stays empty.
                datBirth.Date = DateTime.Parse(DateTime.Now.AddYears(-44).Year.ToString() + "-01-01");
            }

            Title = "회원가입(생년월일)";
            datBirth.DateSelected += datBirth_DateSelected;
            Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History { PageNM_Eng = "Regist_BirthDay", PageNM_Kor = "회원가입(생년월일)" });
        }

        private void btn_Next_Clicked(object sender, EventArgs e)
        {
            // An unpicked default date is not saved; the birthday becomes empty instead.
            if (!String.IsNullOrEmpty(lbl_Birth.Text))
            {
                App.m_Regist_Customer.BIRTHDAY = datBirth.Date.ToString("yyyyMMdd");
            }
            else
            {
                App.m_Regist_Customer.BIRTHDAY = "";
            }

            NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new Regist_Contract(), true);
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            datBirth.Focus();
        }

        private void datBirth_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Filling the label here is what lets btn_Next_Clicked save the date.
            lbl_Birth.Text = datBirth.Date.ToString("yyyy-MM-dd");
        }

    }
}
