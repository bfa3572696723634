/*
 * Holds one bindable row of up to five stamp cells, each with an index, text and cell colours,
 * visibility flags, an image, a coupon kind, an order value and a number, plus row-wide vertical
 * line flags and a row height. The background colour, border colour, image, coupon kind and row
 * height setters compare the new value with the stored one and raise PropertyChanged through a
 * single helper, passing the property name explicitly. All other members are plain auto-properties
 * that store a value and announce nothing. No call order is required, and each instance keeps its
 * own state.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace MemberShip.Data
{
    /// <summary>
    /// One row of up to five stamp cells plus the vertical lines around them. Only colours, image,
    /// coupon kind and row height raise change notifications; the other members are read once at
    /// binding time, so changing them later will not refresh the view.
    /// </summary>
    public class DTO_SalesEvent_Stamp : INotifyPropertyChanged
    {
        /// <summary>
        /// Binding listeners attach here. Until something subscribes the event is null, which is
        /// the case the helper's null check handles.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passes the name through unchanged. Every setter here gives the name explicitly, so the
        /// caller-name default is never used.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The null check skips raising when nothing is bound. Without it the call would throw
            // before any view subscribes.
            if (PropertyChanged != null)
            {
                // The event args carry only the property name, so listeners read the new value
                // back through the getter. That is why every setter stores its field before
                // calling the helper.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// One value for the whole row, unlike the numbered members. As an auto-property it is
        /// never announced when it changes.
        /// </summary>
        public string EventNum { get; set; }

        #region 스탬프 1
        /// <summary>
        /// Members of the five stamp regions follow one pattern and differ only by their numeric
        /// suffix. A change to one slot should be repeated in all five.
        /// </summary>
        public string Stamp_IDX_1 { get; set; }
        /// <summary>
        /// The text colour has no backing field and raises nothing, so of a cell's two colours only
        /// the background can be changed while the row is bound.
        /// </summary>
        public string Stamp_TextColor_1 { get; set; }
        /// <summary>
        /// A cell starts with this background until a value is assigned. The setter raises only
        /// when the new string differs, so assigning the same colour again causes no redraw.
        /// </summary>
        private string stamp_BackColor_1 = "#FEFFDC";
        /// <summary>
        /// The comparison is ordinal and case-sensitive string equality, so changing "#FEFFDC" to
        /// "#feffdc" counts as a change and raises a notification even though it names the same
        /// colour.
        /// </summary>
        public string Stamp_BackColor_1
        {
            get
            {
                return stamp_BackColor_1;
            }
            set
            {
                if (stamp_BackColor_1 != value)
                {
                    stamp_BackColor_1 = value;
                    this.OnPropertyChanged(nameof(Stamp_BackColor_1));
                }
            }
        }
        /// <summary>
        /// The border colour starts empty rather than null, so a comparison against the empty
        /// string holds before any assignment.
        /// </summary>
        private string stamp_BorderColor_1 = string.Empty;
        /// <summary>
        /// Because the field starts as the empty string, assigning null is a change (null differs
        /// from "") and raises once. Assigning "" back afterwards raises again.
        /// </summary>
        public string Stamp_BorderColor_1
        {
            get
            {
                return stamp_BorderColor_1;
            }
            set
            {
                if (stamp_BorderColor_1 != value)
                {
                    stamp_BorderColor_1 = value;
                    // The nameof argument keeps the raised name in step with the property if it is
                    // renamed. It must name this property, because the view listens for that exact
                    // name.
                    this.OnPropertyChanged(nameof(Stamp_BorderColor_1));
                }
            }
        }
        /// <summary>
        /// A plain flag with no notification, so the text visibility is effectively fixed once the
        /// row is bound.
        /// </summary>
        public bool Stamp_TextVisible_1 { get; set; }
        public bool Stamp_Cupon_Visible_1 { get; set; }
        /// <summary>
        /// Each slot owns its horizontal line flag. The vertical lines belong to the row and are
        /// declared after the fifth slot.
        /// </summary>
        public bool Stamp_Line_Horizontal_Visible_1 { get; set; }
        /// <summary>
        /// Comparison is by reference. A new ImageSource object always raises a notification, even
        /// when it points at the same picture.
        /// </summary>
        private ImageSource stamp_Image_1;
        /// <summary>
        /// Assigning null while the field is already null raises nothing. Clearing a set image
        /// raises exactly once.
        /// </summary>
        public ImageSource Stamp_Image_1
        {
            get
            {
                return stamp_Image_1;
            }
            set
            {
                if (stamp_Image_1 != value)
                {
                    stamp_Image_1 = value;
                    // The field is assigned first, so a listener reacting to this name gets the
                    // new image from the getter.
                    this.OnPropertyChanged(nameof(Stamp_Image_1));
                }
            }
        }
        /// <summary>
        /// The coupon kind starts empty rather than null, for the same reason as the border colour.
        /// </summary>
        private string stamp_Cupon_KBN_1 = string.Empty;
        /// <summary>
        /// Any change away from the empty starting value raises a notification, including a change
        /// to null.
        /// </summary>
        public string Stamp_Cupon_KBN_1
        {
            get
            {
                return stamp_Cupon_KBN_1;
            }
            set
            {
                if (stamp_Cupon_KBN_1 != value)
                {
                    stamp_Cupon_KBN_1 = value;
                    this.OnPropertyChanged(nameof(Stamp_Cupon_KBN_1));
                }
            }
        }
        /// <summary>
        /// Stored as text, so an ordering based on it compares characters. For example, "10" sorts
        /// before "9" unless it is parsed to a number first.
        /// </summary>
        public string Stamp_CuponOrderBy_1 { get; set; }
        /// <summary>
        /// A plain auto-property, set before binding like the other unannounced members.
        /// </summary>
        public string CPON_NO_1 { get; set; }
        #endregion

        #region 스탬프 2
        /// <summary>
        /// Slot 2 repeats slot 1 member for member, with separate backing fields. A change here
        /// never raises a name from another slot.
        /// </summary>
        public string Stamp_IDX_2 { get; set; }
        public string Stamp_TextColor_2 { get; set; }
        /// <summary>
        /// Each slot carries its own copy of the starting background literal, so changing the
        /// default means editing all five fields.
        /// </summary>
        private string stamp_BackColor_2 = "#FEFFDC";
        public string Stamp_BackColor_2
        {
            get
            {
                return stamp_BackColor_2;
            }
            set
            {
                if (stamp_BackColor_2 != value)
                {
                    stamp_BackColor_2 = value;
                    // When a slot block is copied, the suffix in this nameof must match the
                    // field's suffix. Otherwise the notification would refresh a different cell.
                    this.OnPropertyChanged(nameof(Stamp_BackColor_2));
                }
            }
        }
        private string stamp_BorderColor_2 = string.Empty;
        public string Stamp_BorderColor_2
        {
            get
            {
                return stamp_BorderColor_2;
            }
            set
            {
                if (stamp_BorderColor_2 != value)
                {
                    stamp_BorderColor_2 = value;
                    this.OnPropertyChanged(nameof(Stamp_BorderColor_2));
                }
            }
        }
        public bool Stamp_TextVisible_2 { get; set; }
        public bool Stamp_Cupon_Visible_2 { get; set; }
        /// <summary>
        /// The horizontal line flag for slot 2 is independent of the line flags of neighbouring
        /// slots.
        /// </summary>
        public bool Stamp_Line_Horizontal_Visible_2 { get; set; }
        private ImageSource stamp_Image_2;
        public ImageSource Stamp_Image_2
        {
            get
            {
                return stamp_Image_2;
            }
            set
            {
                if (stamp_Image_2 != value)
                {
                    stamp_Image_2 = value;
                    this.OnPropertyChanged(nameof(Stamp_Image_2));
                }
            }
        }
        /// <summary>
        /// Starts empty like slot 1's coupon kind, so null and empty are treated as different
        /// values here too.
        /// </summary>
        private string stamp_Cupon_KBN_2 = string.Empty;
        public string Stamp_Cupon_KBN_2
        {
            get
            {
                return stamp_Cupon_KBN_2;
            }
            set
            {
                if (stamp_Cupon_KBN_2 != value)
                {
                    stamp_Cupon_KBN_2 = value;
                    this.OnPropertyChanged(nameof(Stamp_Cupon_KBN_2));
                }
            }
        }
        public string Stamp_CuponOrderBy_2 { get; set; }
        public string CPON_NO_2 { get; set; }
        #endregion

        #region 스탬프 3
        /// <summary>
        /// Slot 3 follows the same pattern. Its notifying members are the background, border, image
        /// and coupon kind.
        /// </summary>
        public string Stamp_IDX_3 { get; set; }
        public string Stamp_TextColor_3 { get; set; }
        private string stamp_BackColor_3 = "#FEFFDC";
        public string Stamp_BackColor_3
        {
            get
            {
                return stamp_BackColor_3;
            }
            set
            {
                if (stamp_BackColor_3 != value)
                {
                    stamp_BackColor_3 = value;
                    this.OnPropertyChanged(nameof(Stamp_BackColor_3));
                }
            }
        }
        /// <summary>
        /// Starts empty, so the first assignment of any non-empty colour raises a notification.
        /// </summary>
        private string stamp_BorderColor_3 = string.Empty;
        public string Stamp_BorderColor_3
        {
            get
            {
                return stamp_BorderColor_3;
            }
            set
            {
                if (stamp_BorderColor_3 != value)
                {
                    stamp_BorderColor_3 = value;
                    this.OnPropertyChanged(nameof(Stamp_BorderColor_3));
                }
            }
        }
        public bool Stamp_TextVisible_3 { get; set; }
        public bool Stamp_Cupon_Visible_3 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_3 { get; set; }
        /// <summary>
        /// Reference comparison applies as in slot 1. Reassigning the identical object raises
        /// nothing.
        /// </summary>
        private ImageSource stamp_Image_3;
        public ImageSource Stamp_Image_3
        {
            get
            {
                return stamp_Image_3;
            }
            set
            {
                if (stamp_Image_3 != value)
                {
                    stamp_Image_3 = value;
                    this.OnPropertyChanged(nameof(Stamp_Image_3));
                }
            }
        }
        private string stamp_Cupon_KBN_3 = string.Empty;
        public string Stamp_Cupon_KBN_3
        {
            get
            {
                return stamp_Cupon_KBN_3;
            }
            set
            {
                if (stamp_Cupon_KBN_3 != value)
                {
                    stamp_Cupon_KBN_3 = value;
                    this.OnPropertyChanged(nameof(Stamp_Cupon_KBN_3));
                }
            }
        }
        public string Stamp_CuponOrderBy_3 { get; set; }
        public string CPON_NO_3 { get; set; }
        #endregion

        #region 스탬프 4
        /// <summary>
        /// Slot 4 follows the same pattern, with its own fields and notification names.
        /// </summary>
        public string Stamp_IDX_4 { get; set; }
        public string Stamp_TextColor_4 { get; set; }
        private string stamp_BackColor_4 = "#FEFFDC";
        public string Stamp_BackColor_4
        {
            get
            {
                return stamp_BackColor_4;
            }
            set
            {
                if (stamp_BackColor_4 != value)
                {
                    stamp_BackColor_4 = value;
                    this.OnPropertyChanged(nameof(Stamp_BackColor_4));
                }
            }
        }
        /// <summary>
        /// Border colour for slot 4, starting empty like the other slots.
        /// </summary>
        private string stamp_BorderColor_4 = string.Empty;
        public string Stamp_BorderColor_4
        {
            get
            {
                return stamp_BorderColor_4;
            }
            set
            {
                if (stamp_BorderColor_4 != value)
                {
                    stamp_BorderColor_4 = value;
                    this.OnPropertyChanged(nameof(Stamp_BorderColor_4));
                }
            }
        }
        public bool Stamp_TextVisible_4 { get; set; }
        public bool Stamp_Cupon_Visible_4 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_4 { get; set; }
        private ImageSource stamp_Image_4;
        public ImageSource Stamp_Image_4
        {
            get
            {
                return stamp_Image_4;
            }
            set
            {
                if (stamp_Image_4 != value)
                {
                    stamp_Image_4 = value;
                    this.OnPropertyChanged(nameof(Stamp_Image_4));
                }
            }
        }
        /// <summary>
        /// Coupon kind for slot 4. Assigning the current string again is ignored.
        /// </summary>
        private string stamp_Cupon_KBN_4 = string.Empty;
        public string Stamp_Cupon_KBN_4
        {
            get
            {
                return stamp_Cupon_KBN_4;
            }
            set
            {
                if (stamp_Cupon_KBN_4 != value)
                {
                    stamp_Cupon_KBN_4 = value;
                    this.OnPropertyChanged(nameof(Stamp_Cupon_KBN_4));
                }
            }
        }
        public string Stamp_CuponOrderBy_4 { get; set; }
        public string CPON_NO_4 { get; set; }
        #endregion

        #region 스탬프 5
        /// <summary>
        /// Slot 5 is the last cell a row can hold. A sixth cell would need a new member set, since
        /// nothing here is indexed by slot number.
        /// </summary>
        public string Stamp_IDX_5 { get; set; }
        public string Stamp_TextColor_5 { get; set; }
        private string stamp_BackColor_5 = "#FEFFDC";
        public string Stamp_BackColor_5
        {
            get
            {
                return stamp_BackColor_5;
            }
            set
            {
                if (stamp_BackColor_5 != value)
                {
                    stamp_BackColor_5 = value;
                    this.OnPropertyChanged(nameof(Stamp_BackColor_5));
                }
            }
        }
        /// <summary>
        /// Border colour for slot 5, with the same empty start and ordinal comparison.
        /// </summary>
        private string stamp_BorderColor_5 = string.Empty;
        public string Stamp_BorderColor_5
        {
            get
            {
                return stamp_BorderColor_5;
            }
            set
            {
                if (stamp_BorderColor_5 != value)
                {
                    stamp_BorderColor_5 = value;
                    this.OnPropertyChanged(nameof(Stamp_BorderColor_5));
                }
            }
        }
        public bool Stamp_TextVisible_5 { get; set; }
        public bool Stamp_Cupon_Visible_5 { get; set; }
        public bool Stamp_Line_Horizontal_Visible_5 { get; set; }
        private ImageSource stamp_Image_5;
        public ImageSource Stamp_Image_5
        {
            get
            {
                return stamp_Image_5;
            }
            set
            {
                if (stamp_Image_5 != value)
                {
                    stamp_Image_5 = value;
                    this.OnPropertyChanged(nameof(Stamp_Image_5));
                }
            }
        }
        /// <summary>
        /// Coupon kind for slot 5, announced only when the string actually differs.
        /// </summary>
        private string stamp_Cupon_KBN_5 = string.Empty;
        public string Stamp_Cupon_KBN_5
        {
            get
            {
                return stamp_Cupon_KBN_5;
            }
            set
            {
                if (stamp_Cupon_KBN_5 != value)
                {
                    stamp_Cupon_KBN_5 = value;
                    this.OnPropertyChanged(nameof(Stamp_Cupon_KBN_5));
                }
            }
        }
        public string Stamp_CuponOrderBy_5 { get; set; }
        public string CPON_NO_5 { get; set; }
        #endregion

        #region 세로선
        /// <summary>
        /// The vertical lines are shared by the whole row, not by each stamp.
        /// </summary>
        public bool Stamp_Line_Vertical_Left_Visible { get; set; }
        /// <summary>
        /// The left and right flags are independent, so showing one edge leaves the other as it
        /// was. Neither raises a notification.
        /// </summary>
        public bool Stamp_Line_Vertical_Right_Visible { get; set; }
        #endregion

        /// <summary>
        /// Starts as the default GridLength, whose Value is 0.
        /// </summary>
        private GridLength rowHeight;
        /// <summary>
        /// GridLength is a struct, so the getter returns a copy and the stored height cannot be
        /// changed in place. A new height has to be assigned whole, and only that raises the
        /// notification.
        /// </summary>
        public GridLength RowHeight
        {
            get
            {
                return rowHeight;
            }
            set
            {
                // Value and unit type are compared, so a new unit with the same number is stored
                // and notified.
                if (!rowHeight.Equals(value))
                {
                    // The field is stored before the event fires, so a listener reading RowHeight
                    // during the notification sees the new height.
                    rowHeight = value;
                    this.OnPropertyChanged(nameof(RowHeight));
                }
            }
        }
    }
}
