/*
 * Password step of member sign-up: the constructor logs the page visit, and Next checks both
 * fields in order (filled, equal, six or more characters, pattern), alerting and stopping at the
 * first failure. Only a password that passes every check is stored on the shared App registration
 * record before the birthday page opens.
 */
using MemberShip.Controls;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MemberShip.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Regist_Password : ContentPage
	{
		public Regist_Password()
		{
			InitializeComponent();
			this.Title = "회원가입(비밀번호)";
			Helper.Insert_MenuClick_History(new Data.DTO_MenuClick_History() { PageNM_Eng = "Regist_Password", PageNM_Kor = "회원가입(비밀번호)" });
		}
		private void btn_Next_Clicked(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(txtPassword.Text) || string.IsNullOrEmpty(txtPassword_Confirm.Text))
			{
				Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호(확인)을 모두 입력해주세요", "Ok");
				return;
			}

			if (txtPassword.Text != txtPassword_Confirm.Text)
			{
				Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호가 일치하지 않습니다.", "Ok");
				return;
			}

			if (txtPassword.Text.Length < 6)
			{
				Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는 6글자 이상 이어야 합니다.", "Ok");
				return;
			}

			if (!IsPwdValidation(txtPassword.Text))
			{
				Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는에는 영문자,특수문자가 각각1글자 이상은 포함 되어야 합니다.", "Ok");
				return;
			}

			// Reached only after every check above passes.
			App.m_Regist_Customer.Mem_pw = txtPassword.Text;
			Util.NavigationExtensions.PushAsync(Application.Current.MainPage.Navigation, new Regist_BirthDay(), true);
		}
		public bool IsPwdValidation(string pwd)
		{
			// The pattern needs a lowercase a-z letter, a digit and one of #?!@$%^&*-, with 6 to
			// 13 characters in all; case is not ignored, so "ABC12!" fails while "abc12!" passes.
			System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("^(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]).{6,13}$", System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
			return reg.IsMatch(pwd);
		}
	}
}
