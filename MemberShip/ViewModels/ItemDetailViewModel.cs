/*
 * Turns one member record into display strings for a detail page. The title is built as first
 * name, middle initial and last name. A missing or placeholder photo falls back to a fixed URL,
 * null text fields become empty strings, and dates are formatted with sentinel values hidden.
 */
using System;

using Membership.Models;

namespace Membership.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Fallback photo address shown when a member has no usable photo.
        /// </summary>
        const string PHOTONOTAVAILABLE = "https://memberphotos.example/memberimages/b1886506-d7a9-413b-a452-589b41f2fe00-PhotoNotAvailable.JPG";
        /// <summary>
        /// Placeholder value in PhotoUrl that counts as having no photo.
        /// </summary>
        const string NOPHOTO = "Blank imageToUpload";
        public Item Item { get; set; }
        public string DateJoinedDisplayStr { get; set; }

        public string BelvalixBaptismDateDisplayStr { get; set; }



        public string PhotoUrlDisplayStr { get; set; }
        public string EmailDisplayStr { get; set; }
        public string CellDisplayStr { get; set; }
        public string PhoneDisplayStr { get; set; }
        public string EmergContactNameDisplayStr { get; set; }
        public string EmergContactPhoneDisplayStr { get; set; }
        public string SpouseNameDisplayStr { get; set; }
        public string OccupationDisplayStr { get; set; }

        public string PassionsDisplayStr { get; set; }

        /// <summary>
        /// A caller must pass a member. The title code tolerates null, but the later reads of Item
        /// and item do not. For first name A, middle name Bcd and last name E, the title is "A B.
        /// E".
        /// </summary>
        public ItemDetailViewModel(Item item = null)
        {
            Title = item?.FirstName + " ";

            if (!string.IsNullOrEmpty(item?.MiddleName))
            {
                Title = Title + item?.MiddleName.Substring(0, 1);
                Title += ". ";
            }

            Title = Title + item?.LastName;
            if (string.IsNullOrEmpty(Title))
            {
                Title = "";
            }

            Item = item;


            // Both an empty URL and the NOPHOTO placeholder show the fallback image.
            if (string.IsNullOrEmpty(Item.PhotoUrl) || item.PhotoUrl == NOPHOTO)
            {
                PhotoUrlDisplayStr = PHOTONOTAVAILABLE;
            }
            else
            {
                PhotoUrlDisplayStr = Item.PhotoUrl;
            }

            



            EmailDisplayStr = Item.Email != null ? Item.Email : "";
            CellDisplayStr = Item.CellPhone != null ? Item.CellPhone : "";
            PhoneDisplayStr = Item.Phone != null ? Item.Phone : "";
            EmergContactNameDisplayStr = Item.EmergContactName != null ? Item.EmergContactName : "";
            EmergContactPhoneDisplayStr = Item.EmergContactPhone != null ? Item.EmergContactPhone : "";

            // Join dates in 1960 or earlier show as "unknown".
            DateJoinedDisplayStr = MyDateToStringOrUnknown(item.Joined);

            if (item.ZionBaptismDate == null)
            {
                BelvalixBaptismDateDisplayStr = "";
            }
            else 
            {
                BelvalixBaptismDateDisplayStr = item.ZionBaptismDate.Value.ToShortDateString();
                // The placeholder date 0001-01-01 that ItemsViewModel stores for a missing baptism
                // date is blanked when the short-date format renders it as this text.
                if (BelvalixBaptismDateDisplayStr=="1/1/0001")
                {
                    BelvalixBaptismDateDisplayStr = "";

                }
               
            }





            SpouseNameDisplayStr = Item.SpouseName != null ? Item.SpouseName : "";
            OccupationDisplayStr = Item.Occupation != null ? Item.Occupation : "";

            PassionsDisplayStr = Item.Passions != null ? Item.Passions : "";



        }

        /// <summary>
        /// Only years after 1960 count as real dates. A date in 1960 returns "unknown", and one in
        /// 1961 returns its short date.
        /// </summary>
        private string MyDateToStringOrUnknown(DateTime date)
        {
            if (date.Year > 1960)
            {
                return date.ToShortDateString();
            }
            else
            {
                return "unknown";
            }
        }
        /// <summary>
        /// Same cutoff as MyDateToStringOrUnknown, but returns an empty string instead.
        /// </summary>
        private string MyDateToStringOrBlank(DateTime date)
        {
            if (date.Year > 1960)
            {
                return date.ToShortDateString();
            }
            else
            {
                return "";
            }
        }


    }


}
