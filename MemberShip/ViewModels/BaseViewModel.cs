using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Membership.Models;
using Membership.Services;
using Xamarin.Forms;

namespace Membership.ViewModels
{
    /// <summary>The program's BaseViewModel gives PropertyChanged and OnPropertyChanged.</summary>
    public class BaseViewModel : MemberShip.ViewModel.BaseViewModel
    {
        /// <summary>The store the app registered at start (MembershipApp.xaml.cs).</summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        bool isBusy;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>An equal value leaves the field as it is and raises no change notice.</summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            OnPropertyChanged(propertyName);
            return true;
        }
    }
}
