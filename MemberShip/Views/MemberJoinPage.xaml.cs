/*
 * Code-behind for a member join page. The constructor loads the XAML, binds a new
 * MemberJoinPageModel, wires two checkbox pairs so each pair acts as a single choice, turns on the
 * iOS safe area and records a menu-click history entry. The birth date is kept in step between a
 * text entry and a date picker: picking a date writes yyyyMMdd text, leaving the entry reformats
 * its text through Function_Util.DaySet_NoMSG, and a tap opens the picker.
 */
using MemberShip.Controls;
using MemberShip.Data;
using MemberShip.Util;
using MemberShip.ViewModel;
using PanCardView.Extensions;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberJoinPage : ContentPage
	{
        public MemberJoinPage ()
		{
			InitializeComponent ();
            BindingContext = new MemberJoinPageModel();

            privateCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            buisnessCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            maleCheckBox.CheckedChanged += GenderCheckBox_CheckedChanged;
            femaleCheckBox.CheckedChanged += GenderCheckBox_CheckedChanged;
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUseSafeArea(true);


            // The picker is seeded only when the entry already holds text. The reformatted text
            // must be parsable by DateTime.Parse, or the constructor throws.
            if (!string.IsNullOrEmpty(txt_Birth.Text))
                pic_Birth.Date = DateTime.Parse(Function_Util.DaySet_NoMSG(txt_Birth.Text));

            Helper.Insert_MenuClick_History(new DTO_MenuClick_History()
            {
                PageNM_Eng = "MemberJoinPage",
                PageNM_Kor = "회원가입"
            });
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            
        }

        /// <summary>
        /// Checking one box clears the other. That box's own handler then sees it unchecked and
        /// does nothing, so the handlers never loop. Unchecking leaves both boxes unchecked.
        /// </summary>
        private void GenderCheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender == maleCheckBox)
            {
                if (maleCheckBox.IsChecked == true)
                {
                    femaleCheckBox.IsChecked = false;
                }
            }
            else
            {
                if (femaleCheckBox.IsChecked == true)
                {
                    maleCheckBox.IsChecked = false;
                }

            }
        }

        /// <summary>
        /// Works the same way as the gender pair.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            if (sender == privateCheckBox)
            {
                if (privateCheckBox.IsChecked == true)
                {
                    buisnessCheckBox.IsChecked = false;
                }
            }
            else
            {
                if (buisnessCheckBox.IsChecked == true)
                {
                    privateCheckBox.IsChecked = false;
                }
            }
        }

        private void pic_Birth_DateSelected(object sender, DateChangedEventArgs e)
        {
            // For example, 5 March 1990 becomes "19900305".
            txt_Birth.Text = e.NewDate.ToString("yyyyMMdd");
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            pic_Birth.Focus();
        }

        private void txt_Birth_Unfocused(object sender, FocusEventArgs e)
        {
            txt_Birth.Text = Function_Util.DaySet_NoMSG(txt_Birth.Text);
        }

        /// <summary>
        /// On iOS only, the entry switches to password masking once it gains focus.
        /// </summary>
        private void CustomEntry_Focused(object sender, FocusEventArgs e)
        {
            if(Device.RuntimePlatform == Device.iOS)
            {
                ((CustomEntry)sender).IsPassword = true;
            }
        }
    }
}
