/*
 * Sets the About screen's title and provides a command that opens a fixed web page in the device's
 * browser through Device.OpenUri.
 */
using System;
using System.Windows.Input;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace Membership.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";

            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://xamarin.com/platform")));
        }

        public ICommand OpenWebCommand { get; }
    }
}
