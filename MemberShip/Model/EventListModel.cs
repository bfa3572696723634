/*
 * Describes one event entry with its title, start and end dates, image and content, all as
 * strings. Each setter stores the value and then raises PropertyChanged with the property's name,
 * even when the value is unchanged.
 */
using System.ComponentModel;

namespace MemberShip.Model
{
    public class EventListModel : INotifyPropertyChanged
    {
        private string _eventTitle;
        private string _eventStartDate;
        private string _eventEndDate;
        private string _image;
        private string _eventContent;
           
        public event PropertyChangedEventHandler PropertyChanged;

        public string EventTitle
        {
            get => _eventTitle;
            set
            {
                _eventTitle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EventTitle)));
            }
        }
        /// <summary>
        /// The start and end dates are plain text, so this model does nothing to order or compare
        /// them.
        /// </summary>
        public string EventStartDate
        {
            get => _eventStartDate;
            set
            {
                _eventStartDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EventStartDate)));
            }
        }
        public string EventEndDate 
        {
            get => _eventEndDate;
            set
            {
                _eventEndDate = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EventEndDate)));
            }
        }
        /// <summary>
        /// Only a string is held here, and turning it into an image is left to the binding or the
        /// view.
        /// </summary>
        public string Image
        {
            get => _image;
            set
            {
                _image = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Image)));
            }
        }
        public string EventContent 
        {
            get => _eventContent;
            set
            {
                _eventContent = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(EventContent)));
            }
        }
    }
}
