/*
 * Runs the login form. The bound Name and Password feed LoginClicked through LoginCommand, which
 * trims them into a User and accepts either a fixed account or a key whose password rotates with
 * the current month. It then either opens the main page with app-wide login state set, or shows a
 * red failure message.
 */
using Membership.Models;
using Membership.ViewModels.Forms;
using Membership.Views;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Membership.ViewModels.Forms
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class LoginPageViewModel : LoginViewModel
    {
        string password;
        string name;
        string loginStatusMsg;
        Color loginStatusMsgColor;

        /// <summary>
        /// Only LoginCommand is assigned here; the other three commands stay null unless set from
        /// outside.
        /// </summary>
        public LoginPageViewModel()
        {
            LoginCommand = new Command(LoginClicked);
            LoginStatusMsg = "Log In";
            LoginStatusMsgColor = Color.Gray;
        }

        public string Password
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }

        public string LoginStatusMsg
        {
            get { return loginStatusMsg; }
            set { SetProperty(ref loginStatusMsg, value); }
        }

        public Color LoginStatusMsgColor
        {
            get { return loginStatusMsgColor; }
            set { SetProperty(ref loginStatusMsgColor, value); }
        }


        public Command LoginCommand { get; set; }
        public Command SignUpCommand { get; set; }
        public Command ForgotPasswordCommand { get; set; }
        public Command SocialMediaLoginCommand { get; set; }

        void LoginClicked(object obj)
        {
            User user = new User() { Username = Name, Password = Password };
            // The null checks stop Trim from running on an empty entry; a null username then fails
            // every comparison in AreLoginCredentialsValid.
            if (user.Username != null)
                user.Username = user.Username.Trim();
            if (user.Password != null)
                user.Password = user.Password.Trim();

            if (AreLoginCredentialsValid(user))
            {
                App.IsUserLoggedIn = true;
                Password = "";
                LoginStatusMsg = "Log In";
                LoginStatusMsgColor = Color.Gray;

                // This runs only after a successful check, so the username is an accepted one with
                // at least four characters, as Substring needs.
                App.CanAddMemberPermission = ValidateCanAddMemberPermission(user.Username);

                // The month comes first, with no padding or separator, so month 3 gives "3" before
                // the year and month 11 gives "11"; the string length varies by month.
                var month = DateTime.Now.Month.ToString();
                var year = DateTime.Now.Year.ToString();
                var yyyymm = month + year;
                (Application.Current as App).LoginUserString = Name;
                (Application.Current as App).LoginDateString = yyyymm;

                Application.Current.MainPage = new MainPage();
            }
            else
            {
                // Name is left in place, so the user only retypes the password.
                App.IsUserLoggedIn = false;
                LoginStatusMsg = "Login failed, please retry";
                LoginStatusMsgColor = Color.Red;
                Password = "";
            }
        }

        /// <summary>
        /// A fixed account pair returns true at once. Otherwise the username must match an entry in
        /// keys, and the password must equal the values entry shifted forward by the current month.
        /// </summary>
        bool AreLoginCredentialsValid(User user)
        {
            var keys = new string[] {
                "ZNdmFF", "ZAdmEF", "ZNdmDE", "ZAdmCE", "ZNdmCF", "ZAdmBF", "ZNdmBE", "ZNdmBD", "ZNdmBC", "ZNdmAF",
                "ZNdmAE", "ZNdmAD" };
            var values = new string[] {
                "<ROTATING_PASSWORD_1>", "<ROTATING_PASSWORD_2>", "<ROTATING_PASSWORD_3>", "<ROTATING_PASSWORD_4>", "<ROTATING_PASSWORD_5>", "<ROTATING_PASSWORD_6>", 
                "<ROTATING_PASSWORD_7>", "<ROTATING_PASSWORD_8>", "<ROTATING_PASSWORD_9>", "<ROTATING_PASSWORD_10>", "<ROTATING_PASSWORD_11>", "<ROTATING_PASSWORD_12>"};
            bool result = false;

            if ((user.Username == "disciples@church.example" && user.Password == "<DISCIPLES_PASSWORD>") ||
                (user.Username == "elder@church.example" && user.Password == "<ELDER_PASSWORD>") ||
                (user.Username == "teammember@church.example" && user.Password == "<TEAMMEMBER_PASSWORD>") ||
                (user.Username == "teamleader@church.example" && user.Password == "<TEAMLEADER_PASSWORD>"))
            {
                return true;
            }

            // The first match wins; -1 means the username is not a key, and false is returned.
            int index = -1;
            int size = keys.Length;
            for (var i = 0; i < size; i++)
            {
                if (user.Username == keys[i])
                {
                    index = i;
                    break;
                }
            }

            if (index == -1)
            {
                return result;
            }
            int today = DateTime.Today.Month;
            // For example, index 11 in March gives 14, which wraps to 2. The largest sum is 11 +
            // 12 = 23, so one subtraction always lands in 0..11; in December each key maps to its
            // own position.
            int offset = index + today;  // DateTime returns an int. So today is an integer between 1 and 12 inclusive
            if (offset >= size)
                offset = offset - size; // make sure index be inside of the array
            return (user.Password == values[offset]);
        }

        bool ValidateCanAddMemberPermission(string userName)
        {
            // Only usernames beginning with one of these two prefixes get the add-member
            // permission.
            string firstFourChars = userName.Substring(0, 4);
            return (firstFourChars == "ZNdm" || firstFourChars == "disc");
        }

        // Not currently used
        void SignUpClicked(object obj)
        {
        }

        // Not currently used
        async void ForgotPasswordClicked(object obj)
        {
            // Flashes the tapped label's background for 100 ms; obj must be a Label, or the next
            // line dereferences null.
            var label = obj as Label;
            label.BackgroundColor = Color.FromHex("#70FFFFFF");
            await Task.Delay(100);
            label.BackgroundColor = Color.Transparent;
        }

        void SocialLoggedIn(object obj)
        {
        }

        /// <summary>
        /// CallerMemberName supplies the calling property's name.
        /// </summary>
        void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }
    }
}
