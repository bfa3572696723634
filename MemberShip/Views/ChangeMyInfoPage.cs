/*
 * Code-behind for a page where the user edits their own details. It binds a ChangeMyInfoPageModel
 * and keeps the private and business checkboxes mutually exclusive. It also keeps the birth-date
 * text and the date picker in step in yyyyMMdd form. Construction logs a menu-click history entry
 * for the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MemberShip.Data;
using MemberShip.ViewModel;
using MemberShip.Util;
using MemberShip.Controls;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeMyInfoPage : ContentPage
    {
        public ChangeMyInfoPage()
        {
            InitializeComponent();

            BindingContext = new ChangeMyInfoPageModel();

            // Both checkboxes share one handler, which tells them apart by sender.
            privateCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            buisnessCheckBox.CheckedChanged += CheckBox_CheckedChanged;

            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);

            // Parsing is skipped when the text is empty, since DateTime.Parse would throw on it.
            if (!string.IsNullOrEmpty(txt_Birth.Text))
            {
                pic_Birth.Date = DateTime.Parse(Function_Util.DaySet_NoMSG(txt_Birth.Text));
            }

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History
            {
                PageNM_Eng = "ChangeMyInfoPage",
                PageNM_Kor = "내정보변경하기"
            });


        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
       

        void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender.Equals(privateCheckBox))
            {


                // Detaching first stops the forced uncheck from re-entering the handler, which
                // would otherwise clear the box the user just set.
                buisnessCheckBox.CheckedChanged -= CheckBox_CheckedChanged;
                buisnessCheckBox.IsChecked = false;
                buisnessCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            }
            else
            {
                privateCheckBox.CheckedChanged -= CheckBox_CheckedChanged;
                privateCheckBox.IsChecked = false;
                privateCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            }
        }

        private void pic_Birth_DateSelected(object sender, DateChangedEventArgs e)
        {
            // A picked date of 5 March 1990 is written as "19900305".
            txt_Birth.Text = e.NewDate.ToString("yyyyMMdd");
        }
    }
}
