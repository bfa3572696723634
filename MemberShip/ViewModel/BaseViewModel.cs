/*
 * Raises PropertyChanged for derived view models; called without an argument inside a setter,
 * OnPropertyChanged reports that setter's property name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MemberShip.ViewModel
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
