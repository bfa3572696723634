/*
 * Backs the change-password screen: the new password must be at least six characters, match its
 * confirmation and satisfy IsPwdValidation before anything is sent. It works on the shared
 * Constants.LoginCustomer, taking the member id from it, and the constructor fills that record's
 * stored password from Preferences.
 */
using MemberShip.Data;
using System.Text.RegularExpressions;
using System.Windows.Input;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
/// <summary>
/// View model for the change-password screen; the current password typed is checked by the server.
/// </summary>
public class ChangePasswordPageModel : BaseViewModel
    {
        private Customer customer;

        public ICommand ChangePasswordCommand => new Command(OnChangePassword);
        public Customer Customer
        {
            get { return customer; }
            set
            {
                customer = value;
                OnPropertyChanged("Customer");
            }
        }

        public string _oldpw;
        public string _newpw;
        public string _newpwSecond;


        public string Oldpw
        {
            get { return _oldpw; }
            set
            {
                _oldpw = value;
                OnPropertyChanged("Oldpw");
            }
        }
        public string Newpw
        {
            get { return _newpw; }
            set
            {
                _newpw = value;
                OnPropertyChanged("Newpw");
            }
        }
        public string NewpwSecond
        {
            get { return _newpwSecond; }
            set
            {
                _newpwSecond = value;
                OnPropertyChanged("NewpwSecond");
            }
        }

        public ChangePasswordPageModel()
        {
            // Reads the saved password, or an empty string when none is stored, into the shared
            // record; Customer then points at that same object.
            Constants.LoginCustomer.Mem_pw = Xamarin.Essentials.Preferences.Get("Mem_pw", "");
            Customer = Constants.LoginCustomer;
        }

        private void OnChangePassword()
        {
            // Checks run in order (length, match, pattern), and the first failure shows an alert
            // and stops.
            if(string.IsNullOrEmpty(Newpw) || Newpw.Length < 6)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는 6글자 이상이어야 합니다.", "Ok");
                return;
            }
            else if (Newpw != NewpwSecond)
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Menu", "새 비밀번호와 비밀번호 확인이 동일 하지 않습니다.", "Ok");
                return;
            }
            if (!IsPwdValidation(Newpw))
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("비밀번호확인", "비밀번호는에는 영문자,특수문자가 각각1글자 이상은 포함 되어야 합니다.", "Ok");
                return;
            }            

            // The current password is checked by the server before the new one is sent.
            ResponseData checkData = Helper.LoginCheckByMobile(Customer.mem_id, Oldpw);
            // Only a status of exactly "false" stops here; any other status proceeds to the
            // password change.
            if (checkData.status == "false")
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("비밀번호확인", checkData.msg, "Ok");
                return;
            }

            ResponseData responseData = Helper.PwEditByMobile(Customer.mem_id, Newpw);
            // Only "success" counts; otherwise the server's message is shown and the page stays
            // open.
            if (responseData.status == "success")
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Menu", "패스워드변경완료", "Ok");
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).PopAsync(false);
            }
            else
            {
                Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Menu", responseData.msg, "Ok");
            }
        }

        public bool IsPwdValidation(string pwd)
        {
            // Needs at least one lowercase a–z, one digit and one of #?!@$%^&*-, with 6 to 13
            // characters in total; e.g. "abc12!" passes, "Abc123" fails for lack of a special
            // character, and 14 characters fail.
            Regex regexPsd = new Regex(@"^(?=.*?[a-z])(?=.*?[0-9])(?=.*?[#?!@$%^&*-]).{6,13}$", RegexOptions.IgnorePatternWhitespace);
            return regexPsd.IsMatch(pwd);
        }
    }
}
