/*
 * Holds the display state for one row of a stamp grid, with five numbered slots that each repeat
 * the same set of members, plus row-wide lines and a row height. Each notifying setter follows one
 * pattern: compare the new value with its backing field, store it, then call OnPropertyChanged,
 * which raises PropertyChanged with the property's own name. A view binds to the row through the
 * Xamarin.Forms binding engine, which reads every property once when the row is attached.
 * Afterwards the engine re-reads a property only when that property raises a notice. So a row is
 * normally filled completely first and then handed to the view, and later changes are limited to
 * the notifying properties.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MemberShip.Data
{
    /// <summary>
    /// One row of a five-slot stamp grid; only the colour, image, coupon code and row height
    /// properties notify, so the remaining auto-properties must be set before the row is bound.
    /// </summary>
    public class DTO_CoffeeStamp_Binding : INotifyPropertyChanged
    {
        /// <summary>
        /// The binding engine subscribes here when the row becomes a view's binding context; until
        /// then the event has no handlers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument and the name stays right after a rename.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // With no subscriber, nothing is raised, but the setter has already stored the value,
            // so a row filled before binding still shows correct data when it is attached.
            if (PropertyChanged != null)
            {
                // The name passed here must match the public property exactly, because the binding
                // engine looks the property up by that string; an empty name would mean all
                // properties changed.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// StoreCode, mem_id and MSHP_NO apply to the whole row rather than to one slot, and they
        /// raise no notice.
        /// </summary>
        public string StoreCode { get; set; }
        public string mem_id { get; set; }
        public string MSHP_NO { get; set; }
        /// <summary>
        /// Slot 1 starts here. Each slot N from 1 to 5 has the same members: IDX, TextColor,
        /// BackColor, BorderColor, three visibility flags, Image, Cupon_KBN, CuponOrderBy and
        /// CPON_NO.
        /// </summary>
        public string Stamp_IDX_1 { get; set; }
        /// <summary>
        /// Text colour is a plain property, so it must be set before binding to take effect on
        /// screen.
        /// </summary>
        public string Stamp_TextColor_1 { get; set; }

        /// <summary>
        /// Every slot starts with this pale background colour so an unstamped cell has a fill
        /// before any data arrives.
        /// </summary>
        private string stamp_BackColor_1 = "#FEFFDC";
        public string Stamp_BackColor_1
        {
            get { return stamp_BackColor_1; }
            set
            {

                // Skips the notice when the value is unchanged, so rebinding the same colour does
                // not redraw the cell.
                if (stamp_BackColor_1 != value)
                {
                    stamp_BackColor_1 = value;
                    // Called with no argument, so CallerMemberName passes "Stamp_BackColor_1",
                    // which is the property the view binds to.
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts empty rather than null, so the first assignment of null still counts as a change.
        /// </summary>
        private string stamp_BorderColor_1 = string.Empty;
        public string Stamp_BorderColor_1
        {
            get { return stamp_BorderColor_1; }
            set
            {

                // Setting null on a fresh row differs from the initial empty string, so it stores
                // null and raises a notice.
                if (stamp_BorderColor_1 != value)
                {
                    stamp_BorderColor_1 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Plain auto-properties like these raise no notice; changing them after binding will not
        /// update the screen.
        /// </summary>
        public bool Stamp_TextVisible_1 { get; set; }
        public bool Stamp_Cupon_Visible_1 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_1 { get; set; }

        private ImageSource stamp_Image_1;
        /// <summary>
        /// The backing field starts null, so the first non-null image always notifies. Assigning
        /// null while the field is already null does not.
        /// </summary>
        public ImageSource Stamp_Image_1
        {
            get { return stamp_Image_1; }
            set
            {
                // Compares ImageSource by reference, so a new source pointing at the same image
                // still raises a notice.
                if (stamp_Image_1 != value)
                {
                    stamp_Image_1 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Starts empty so an unset coupon code compares as a string, never null, until assigned.
        /// </summary>
        private string stamp_Cupon_KBN_1 = string.Empty;
        public string Stamp_Cupon_KBN_1
        {
            get { return stamp_Cupon_KBN_1; }
            set
            {

                // Setting the same code twice raises one notice only. Any following assignment of
                // empty string or null is a distinct change.
                if (stamp_Cupon_KBN_1 != value)
                {
                    stamp_Cupon_KBN_1 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// CuponOrderBy and CPON_NO give no notice; set them together with the coupon code before
        /// binding.
        /// </summary>
        public string Stamp_CuponOrderBy_1 { get; set; }
        public string CPON_NO_1 { get; set; }

        /// <summary>
        /// Slot 2 repeats slot 1's layout exactly; each setter raises its own property name, so a
        /// slot-2 change never redraws slot 1.
        /// </summary>
        public string Stamp_IDX_2 { get; set; }
        public string Stamp_TextColor_2 { get; set; }

        /// <summary>
        /// Same default as slot 1, keeping all five slots alike on first display.
        /// </summary>
        private string stamp_BackColor_2 = "#FEFFDC";
        public string Stamp_BackColor_2
        {
            get { return stamp_BackColor_2; }
            set
            {

                if (stamp_BackColor_2 != value)
                {
                    stamp_BackColor_2 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Slot 2's border starts as an empty string, matching slot 1.
        /// </summary>
        private string stamp_BorderColor_2 = string.Empty;
        public string Stamp_BorderColor_2
        {
            get { return stamp_BorderColor_2; }
            set
            {

                if (stamp_BorderColor_2 != value)
                {
                    stamp_BorderColor_2 = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool Stamp_TextVisible_2 { get; set; }
        public bool Stamp_Cupon_Visible_2 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_2 { get; set; }

        /// <summary>
        /// Starts null like slot 1's image, so slot 2 shows no picture until one is assigned.
        /// </summary>
        private ImageSource stamp_Image_2;
        public ImageSource Stamp_Image_2
        {
            get { return stamp_Image_2; }
            set
            {
                if (stamp_Image_2 != value)
                {
                    stamp_Image_2 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Same empty-string default as slot 1's code, so each of the five codes starts equal.
        /// </summary>
        private string stamp_Cupon_KBN_2 = string.Empty;
        public string Stamp_Cupon_KBN_2
        {
            get { return stamp_Cupon_KBN_2; }
            set
            {

                if (stamp_Cupon_KBN_2 != value)
                {
                    stamp_Cupon_KBN_2 = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Stamp_CuponOrderBy_2 { get; set; }
        public string CPON_NO_2 { get; set; }

        /// <summary>
        /// Slot 3 begins; its members mirror slot 1 and 2 with the suffix 3.
        /// </summary>
        public string Stamp_IDX_3 { get; set; }
        public string Stamp_TextColor_3 { get; set; }

        private string stamp_BackColor_3 = "#FEFFDC";
        public string Stamp_BackColor_3
        {
            get { return stamp_BackColor_3; }
            set
            {

                if (stamp_BackColor_3 != value)
                {
                    stamp_BackColor_3 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// As in the other slots, the border starts empty, so the first real colour always raises a
        /// notice.
        /// </summary>
        private string stamp_BorderColor_3 = string.Empty;
        public string Stamp_BorderColor_3
        {
            get { return stamp_BorderColor_3; }
            set
            {

                if (stamp_BorderColor_3 != value)
                {
                    stamp_BorderColor_3 = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool Stamp_TextVisible_3 { get; set; }
        public bool Stamp_Cupon_Visible_3 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_3 { get; set; }

        /// <summary>
        /// Reference comparison applies here too, so each fresh ImageSource object notifies.
        /// </summary>
        private ImageSource stamp_Image_3;
        public ImageSource Stamp_Image_3
        {
            get { return stamp_Image_3; }
            set
            {
                if (stamp_Image_3 != value)
                {
                    stamp_Image_3 = value;
                    OnPropertyChanged();
                }
            }
        }

        private string stamp_Cupon_KBN_3 = string.Empty;
        public string Stamp_Cupon_KBN_3
        {
            get { return stamp_Cupon_KBN_3; }
            set
            {

                if (stamp_Cupon_KBN_3 != value)
                {
                    stamp_Cupon_KBN_3 = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Slot 3's coupon order and number are plain properties set along with its coupon code.
        /// </summary>
        public string Stamp_CuponOrderBy_3 { get; set; }
        public string CPON_NO_3 { get; set; }

        /// <summary>
        /// Slot 4 begins with the same members and defaults as the slots above.
        /// </summary>
        public string Stamp_IDX_4 { get; set; }
        public string Stamp_TextColor_4 { get; set; }

        private string stamp_BackColor_4 = "#FEFFDC";
        public string Stamp_BackColor_4
        {
            get { return stamp_BackColor_4; }
            set
            {

                if (stamp_BackColor_4 != value)
                {
                    stamp_BackColor_4 = value;
                    OnPropertyChanged();
                }
            }
        }

        private string stamp_BorderColor_4 = string.Empty;
        public string Stamp_BorderColor_4
        {
            get { return stamp_BorderColor_4; }
            set
            {

                if (stamp_BorderColor_4 != value)
                {
                    stamp_BorderColor_4 = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool Stamp_TextVisible_4 { get; set; }
        public bool Stamp_Cupon_Visible_4 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_4 { get; set; }

        /// <summary>
        /// The image setter notifies under the name "Stamp_Image_4", supplied by CallerMemberName.
        /// </summary>
        private ImageSource stamp_Image_4;
        public ImageSource Stamp_Image_4
        {
            get { return stamp_Image_4; }
            set
            {
                if (stamp_Image_4 != value)
                {
                    stamp_Image_4 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Slot 4's coupon code notifies on change, while CPON_NO_4 below does not.
        /// </summary>
        private string stamp_Cupon_KBN_4 = string.Empty;
        public string Stamp_Cupon_KBN_4
        {
            get { return stamp_Cupon_KBN_4; }
            set
            {

                if (stamp_Cupon_KBN_4 != value)
                {
                    stamp_Cupon_KBN_4 = value;
                    OnPropertyChanged();
                }
            }
        }

        public string Stamp_CuponOrderBy_4 { get; set; }
        public string CPON_NO_4 { get; set; }

        /// <summary>
        /// Slot 5 is the last slot; the row has no sixth slot, so a card needing more than five
        /// cells spans several rows.
        /// </summary>
        public string Stamp_IDX_5 { get; set; }
        public string Stamp_TextColor_5 { get; set; }

        private string stamp_BackColor_5 = "#FEFFDC";
        public string Stamp_BackColor_5
        {
            get { return stamp_BackColor_5; }
            set
            {

                if (stamp_BackColor_5 != value)
                {
                    stamp_BackColor_5 = value;
                    OnPropertyChanged();
                }
            }
        }

        private string stamp_BorderColor_5 = string.Empty;
        public string Stamp_BorderColor_5
        {
            get { return stamp_BorderColor_5; }
            set
            {

                if (stamp_BorderColor_5 != value)
                {
                    stamp_BorderColor_5 = value;
                    OnPropertyChanged();
                }
            }
        }

        public bool Stamp_TextVisible_5 { get; set; }
        public bool Stamp_Cupon_Visible_5 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_5 { get; set; }

        /// <summary>
        /// Slot 5's image follows the same null-start and reference-compare rules as the other
        /// four.
        /// </summary>
        private ImageSource stamp_Image_5;
        public ImageSource Stamp_Image_5
        {
            get { return stamp_Image_5; }
            set
            {
                if (stamp_Image_5 != value)
                {
                    stamp_Image_5 = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// The empty-string start keeps this fifth code comparable like the other four.
        /// </summary>
        private string stamp_Cupon_KBN_5 = string.Empty;
        public string Stamp_Cupon_KBN_5
        {
            get { return stamp_Cupon_KBN_5; }
            set
            {

                if (stamp_Cupon_KBN_5 != value)
                {
                    stamp_Cupon_KBN_5 = value;
                    OnPropertyChanged();
                }
            }
        }
        /// <summary>
        /// Slot 5's order key and coupon number are plain properties and must be filled before
        /// binding.
        /// </summary>
        public string Stamp_CuponOrderBy_5 { get; set; }
        public string CPON_NO_5 { get; set; }

        /// <summary>
        /// The vertical lines apply to the whole row, not to a single slot.
        /// </summary>
        public bool Stamp_Line_Vertical_Left_Visible { get; set; }
        /// <summary>
        /// The right-edge line flag is plain, like the left one, and is read once when the row is
        /// bound.
        /// </summary>
        public bool Stamp_Line_Vertical_Right_Visible { get; set; }

        /// <summary>
        /// Left at the struct default, the height is zero in absolute units until it is set.
        /// Setting a zero absolute height on a fresh row therefore raises no notice.
        /// </summary>
        private GridLength rowHeight;
        public GridLength RowHeight
        {
            get { return rowHeight; }
            set
            {
                // Compares value and unit, so 40 absolute to 40 star is stored and notified.
                if (!rowHeight.Equals(value))
                {
                    // The new height is stored before the notice, so a handler that reads
                    // RowHeight during the event already sees the new value.
                    rowHeight = value;
                    OnPropertyChanged();
                }
            }
        }
    }
}
