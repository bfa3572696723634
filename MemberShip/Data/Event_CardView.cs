/*
 * Holds event and image layout models: EventData carries an event's texts, dates, store link and
 * image URL lists; Event_Img_List describes one image and notifies listeners when its resized
 * height changes; Event_CardView joins one image with its parent event, the total count and an
 * order number.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MemberShip.Data
{
    public class EventData
    {
        public int idx { get; set; }
        public string title { get; set; }
        public string cntt { get; set; }
        public string created_at { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public int store_master_ids { get; set; }
        public string store_master_store_code { get; set; }
        public List<string> main_img { get; set; }
        public string main_img_first { get; set; }
        public List<Event_Img_List> Event_Img_lists { get; set; }
    }

    /// <summary>
    /// 이벤트 이미지 리스트
    /// </summary>
    public class Event_Img_List : INotifyPropertyChanged
    {
        /// <summary>
        /// Only ImgReSizeHeight raises PropertyChanged; ImgUrl, ImgWidth and ImgHeight are plain
        /// auto-properties, so changing them after binding does not refresh a bound view.
        /// </summary>
        public string ImgUrl { get; set; }
        public string ImgWidth { get; set; }
        public string ImgHeight { get; set; }
        private string imgReSizeHeight;
        public string ImgReSizeHeight
        {
            get
            {
                return imgReSizeHeight;
            }
            set
            {
                // The equality check skips the notification when the same value is set again, so
                // listeners see only real changes.
                if (imgReSizeHeight != value)
                {
                    imgReSizeHeight = value;
                    this.OnPropertyChanged(nameof(ImgReSizeHeight));
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setter passes nameof explicitly, so CallerMemberName only supplies the name when a
        /// caller omits it; with no subscribers nothing is raised.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// cardview 사이즈 조절
    /// </summary>
    public class Event_CardView
    {
        /// <summary>
        /// Unlike Event_Img_List, this class raises no change notifications, so its values should
        /// be set before it is bound.
        /// </summary>
        public EventData eventData { get; set; }
        public string ImgUrl { get; set; }
        public string ImgWidth { get; set; }
        public string ImgHeight { get; set; }
        public string ImgReSizeHeight { get; set; }
        public int All_Count { get; set; }
        public int ImgOrderNum { get; set; }
    }
}
