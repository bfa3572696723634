/*
 * Holds an email and an invalid-email flag for form pages. Each raises a property-change
 * notification through the base view model only when its value actually changes.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Membership.ViewModels.Forms
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class LoginViewModel : BaseViewModel
    {
     
        private string email;

        private bool isInvalidEmail;

        public string Email
        {
            get { return email; }

            set
            {
                // Returning early on an equal value avoids redundant change events for bindings.
                if (email == value)
                {
                    return;
                }

                email = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// CallerMemberName fills in the name of the setter's property.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        public bool IsInvalidEmail
        {
            get { return isInvalidEmail; }

            set
            {
                if (isInvalidEmail == value)
                {
                    return;
                }

                isInvalidEmail = value;
                NotifyPropertyChanged();
            }
        }
    }
}
