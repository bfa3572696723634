/*
 * Backs a modal form for adding a member: bound properties hold visibility flags, validation
 * errors and the photo preview, and three lazily created commands drive the flow. Taking a photo
 * records the captured file's local path and shows a preview. Saving validates the first and last
 * name, uploads the photo through ImageService if its file still exists, then normalizes and
 * stores NewItem through storeNewMemberToDbAsync and DataStore. After a successful store the item
 * is appended to the catalog view model's Items, a reload is requested and the modal is popped.
 * Cancelling deletes any captured file before popping.
 */
using System;
using System.IO;
using Membership.Models;
using Membership.Services;
using Membership.ViewModels.Catalog;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Membership.ViewModels {
    [Preserve(AllMembers = true)]
    public class AddNewItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Navigation stack that both cancel and a successful save use to pop this modal page.
        /// </summary>
        INavigation navigation;

        DateTime selectedBaptizedDate;
        DateTime selectedJoinedDate;

        bool photoLayoutPanelIsVisible;
        bool takeAPhotoButtonIsVisible;
        bool isSavingPhoto;
        bool notSavingPhoto;

        ImageSource imageSource;
        string photoUrlString;

        bool firstNameEntryHasError;
        bool lastNameEntryHasError;

        string firstNameEntryErrorText;
        string lastNameEntryErrorText;

        public INavigation Navigation { get { return navigation; } set { navigation = value; } }
        public Item NewItem { get; set; }
        public CatalogPageViewModel CPVM { get; set; }

        /// <summary>
        /// Local path of the captured photo. It is empty until a photo is taken and reset to empty
        /// at the start of every capture attempt, and it is read by cancel (to delete the file) and
        /// save (to upload it).
        /// </summary>
        public string PhotoLocalpath { get; set; }


        /// <summary>
        /// cpvm is the catalog view model whose Items list receives the saved member. The form
        /// starts with the preview panel hidden and the take-photo button shown, and NewItem starts
        /// with empty names and email and today's date as Joined.
        /// </summary>
        public AddNewItemViewModel(INavigation _navigation, CatalogPageViewModel cpvm = null)
        {
            navigation = _navigation;
            CPVM = cpvm;

            PhotoLayoutPanelIsVisible = false;
            IsSavingPhoto = false;

            FirstNameEntryHasError = false;
            LastNameEntryHasError = false;

            NotSavingPhoto = true;
            TakeAPhotoButtonIsVisible = true;

            try
            {
                NewItem = new Item() { LastName = "", FirstName = "", Email = "", Joined = DateTime.Today, };
            }
            catch (Exception ex) { }

        }

        public bool PhotoLayoutPanelIsVisible { get { return photoLayoutPanelIsVisible; } set { SetProperty(ref photoLayoutPanelIsVisible, value); } }

        public bool TakeAPhotoButtonIsVisible { get { return takeAPhotoButtonIsVisible; } set { SetProperty(ref takeAPhotoButtonIsVisible, value); } }

        public bool IsSavingPhoto { get { return isSavingPhoto; } set { SetProperty(ref isSavingPhoto, value); } }

        public bool NotSavingPhoto { get { return notSavingPhoto; } set { SetProperty(ref notSavingPhoto, value); } }

        public ImageSource PhotoImageSource { get { return imageSource; } set { SetProperty(ref imageSource, value); } }
        public string PhotoUrlString { get { return photoUrlString; } set { SetProperty(ref photoUrlString, value); } }

        public bool FirstNameEntryHasError { get { return firstNameEntryHasError; } set { SetProperty(ref firstNameEntryHasError, value); } }

        public bool LastNameEntryHasError { get { return lastNameEntryHasError; } set { SetProperty(ref lastNameEntryHasError, value); } }

        public string FirstNameEntryErrorText { get { return firstNameEntryErrorText; } set { SetProperty(ref firstNameEntryErrorText, value); } }

        public string LastNameEntryErrorText { get { return lastNameEntryErrorText; } set { SetProperty(ref lastNameEntryErrorText, value); } }

        Command cancelButtonCommand;
        Command saveButtonCommand;
        Command takeAPhotoButtonCommand;
        /// <summary>
        /// Uploads the photo stream during save; the string it returns becomes NewItem.PhotoUrl.
        /// </summary>
        ImageService imageService = new ImageService();

        /// <summary>
        /// Created on first access and cached in the field, so every binding receives the same
        /// command instance.
        /// </summary>
        public Command CancelButtonCommand
        {
            get
            {
                return cancelButtonCommand ?? (cancelButtonCommand = new Command(async (obj) => CancelButtonClicked(obj)));
            }
        }

        /// <summary>
        /// File.Exists returns false for a null or empty path, so when no photo was taken nothing
        /// is deleted. Errors during deletion are ignored, so the modal still closes.
        /// </summary>
        async void CancelButtonClicked(object obj)
        {
            try
            {
                if (File.Exists(PhotoLocalpath))
                {
                    File.Delete(PhotoLocalpath);
                }
            }
            catch
            { }

            await Navigation.PopModalAsync();
        }

        public Command SaveButtonCommand
        {
            get
            {
                return saveButtonCommand ?? (saveButtonCommand = new Command(async (obj) => SaveButtonClicked(obj)));
            }
        }


        /// <summary>
        /// Both error flags are cleared first so an error from an earlier attempt disappears. The
        /// first name is checked before the last name, and the method returns at the first failure,
        /// so only one error is shown at a time.
        /// </summary>
        async void SaveButtonClicked(object obj)
        {
            FirstNameEntryHasError = false;
            LastNameEntryHasError = false;
            // The trimmed value is written back into NewItem, so a whitespace-only entry such as "
            // " becomes "" and fails the empty check below.
            if (NewItem.FirstName != null)
            {
                NewItem.FirstName = NewItem.FirstName.Trim();
            }
            if (string.IsNullOrEmpty(NewItem.FirstName))
            {
                FirstNameEntryErrorText = "Please enter a valid first name.";
                FirstNameEntryHasError = true;
                return;
            }

            if (NewItem.LastName != null)
            {
                NewItem.LastName = NewItem.LastName.Trim();
            }
            if (string.IsNullOrEmpty(NewItem.LastName))
            {
                LastNameEntryErrorText = "Please enter a valid last name.";
                LastNameEntryHasError = true;
                return;
            }

            // Placeholder stored when no photo is uploaded. It is replaced only when the upload
            // returns a URL.
            string theImageUrl = "Blank imageToUpload";
            NewItem.PhotoUrl = theImageUrl;

            /*
             * There are three scenarios to consider:
             * 1) User took a photo
             * 2) User did not open the gallery
             * 3) User did open the gallery,but did not take a photo.
             */
            FileStream photoFile = null;
            // Upload happens only when a path was recorded and the file still exists. Example: the
            // path is set but the file is gone, so theImageUrl keeps the placeholder and the
            // member is still stored.
            if (!String.IsNullOrEmpty(PhotoLocalpath))
            {
                try
                {
                    if (PhotoLocalpath.Trim().Length > 0 && File.Exists(PhotoLocalpath))
                    {
                        // Switches the bound flags to the saving state while the upload runs.
                        IsSavingPhoto = true;
                        NotSavingPhoto = (!IsSavingPhoto);

                        photoFile = File.OpenRead(PhotoLocalpath);
                        // The returned string replaces the placeholder and is assigned to PhotoUrl
                        // just below.
                        theImageUrl = await imageService.UploadImageAsync(photoFile);
                        IsSavingPhoto = false;
                    }

                    //3) bullet point scenario
                    NewItem.PhotoUrl = theImageUrl;

                }//either scenario 3 (there is a photo object with a path, but the path doesnt exist) OR just plain bad, either way, we save data still
                catch (Exception ex) { }
                finally
                {
                    // Runs whether the upload succeeds or throws: it clears the saving flag and
                    // disposes the opened stream. If the upload throws, PhotoUrl keeps the
                    // placeholder set earlier and saving continues.
                    IsSavingPhoto = false;
                    if (photoFile != null)
                    {
                        photoFile.Dispose();
                    }
                }
            }
            // Runs whether or not a photo was uploaded. If the store fails, the form stays open.
            try
            {
                await storeNewMemberToDbAsync(NewItem);
            }
            catch (Exception ex)
            {
                // Every exception from the store step, including the not-saved case thrown by
                // storeNewMemberToDbAsync, is shown by its message, and the modal is left open.
                await App.Current.MainPage.DisplayAlert("Add Member", ex.Message, "OK");
                return;
            }

            // Reached only after a successful store: the catalog list gains the item, a reload is
            // flagged, and then the modal closes.
            CPVM.Items.Add(NewItem);
            CPVM.RequestMemberReload = true;
            await Navigation.PopModalAsync();
        }



        /// <summary>
        /// Prepares the member for storage. Null dates get a fixed value, text fields are trimmed,
        /// and the first letter of each name is uppercased. The method throws when DataStore
        /// reports the add failed.
        /// </summary>
        async System.Threading.Tasks.Task storeNewMemberToDbAsync(Item item)
        {

            Item newMemberObject = item;
            //NOT NULL SOLUTIONS
            //if null >> make 0001-1-1
            if (!newMemberObject.ZionBaptismDate.HasValue) { newMemberObject.ZionBaptismDate = DateTime.Parse("0001-1-1"); }
            // Every missing date gets the same value. Parsing this year-month-day string gives
            // midnight on 1 January of year 1, the same instant as DateTime.MinValue, so none of
            // these fields is null when handed to AddItemAsync.
            if (!newMemberObject.DOB.HasValue) { newMemberObject.DOB = DateTime.Parse("0001-1-1"); }
            if (!newMemberObject.SpouseDOB.HasValue) { newMemberObject.SpouseDOB = DateTime.Parse("0001-1-1"); }
            if (!newMemberObject.FinalClassDate.HasValue) { newMemberObject.FinalClassDate = DateTime.Parse("0001-1-1"); }
            if (!newMemberObject.CelebrationDate.HasValue) { newMemberObject.CelebrationDate = DateTime.Parse("0001-1-1"); }
            if (!newMemberObject.FollowUpDate.HasValue) { newMemberObject.FollowUpDate = DateTime.Parse("0001-1-1"); }

            ////
            //// trim whitespace at end/beginning, trim newlines
            ////
            if (newMemberObject.BirthCity != null) { newMemberObject.BirthCity = newMemberObject.BirthCity.Trim(); }
            if (newMemberObject.BirthCountry != null) { newMemberObject.BirthCountry = newMemberObject.BirthCountry.Trim(); }
            if (newMemberObject.BirthState != null) { newMemberObject.BirthState = newMemberObject.BirthState.Trim(); }
            if (newMemberObject.CellPhone != null) { newMemberObject.CellPhone = newMemberObject.CellPhone.Trim(); }
            if (newMemberObject.Comments != null) { newMemberObject.Comments = newMemberObject.Comments.Trim(); }
            if (newMemberObject.Email != null) { newMemberObject.Email = newMemberObject.Email.Trim(); }
            if (newMemberObject.EmergContactName != null) { newMemberObject.EmergContactName = newMemberObject.EmergContactName.Trim(); }
            if (newMemberObject.EmergContactPhone != null) { newMemberObject.EmergContactPhone = newMemberObject.EmergContactPhone.Trim(); }
            // FirstName and LastName were already trimmed during validation, so trimming them
            // again here leaves them unchanged.
            if (newMemberObject.FirstName != null) { newMemberObject.FirstName = newMemberObject.FirstName.Trim(); }
            if (newMemberObject.FollowUpName != null) { newMemberObject.FollowUpName = newMemberObject.FollowUpName.Trim(); }
            if (newMemberObject.FormerChurch != null) { newMemberObject.FormerChurch = newMemberObject.FormerChurch.Trim(); }
            if (newMemberObject.FormerChurchCity != null) { newMemberObject.FormerChurchCity = newMemberObject.FormerChurchCity.Trim(); }
            if (newMemberObject.FormerChurchState != null) { newMemberObject.FormerChurchState = newMemberObject.FormerChurchState.Trim(); }
            if (newMemberObject.FormerPastor != null) { newMemberObject.FormerPastor = newMemberObject.FormerPastor.Trim(); }
            if (newMemberObject.LastName != null) { newMemberObject.LastName = newMemberObject.LastName.Trim(); }
            if (newMemberObject.MiddleName != null) { newMemberObject.MiddleName = newMemberObject.MiddleName.Trim(); }
            if (newMemberObject.Occupation != null) { newMemberObject.Occupation = newMemberObject.Occupation.Trim(); }


            ////
            //// first upper, no lowercase only
            ////
            if (!string.IsNullOrEmpty(newMemberObject.FirstName)) { newMemberObject.FirstName = char.ToUpper(newMemberObject.FirstName[0]) + newMemberObject.FirstName.Substring(1); }
            // Only the first character is uppercased and the rest is kept as typed: "mcDonald"
            // becomes "McDonald" and "ANN" stays "ANN". The empty-string guard keeps [0] from
            // indexing an empty middle name.
            if (!string.IsNullOrEmpty(newMemberObject.MiddleName)) { newMemberObject.MiddleName = char.ToUpper(newMemberObject.MiddleName[0]) + newMemberObject.MiddleName.Substring(1); }
            if (!string.IsNullOrEmpty(newMemberObject.LastName)) { newMemberObject.LastName = char.ToUpper(newMemberObject.LastName[0]) + newMemberObject.LastName.Substring(1); }

            // A false result becomes an exception so that SaveButtonClicked shows an alert and
            // keeps the form open.
            if (!await DataStore.AddItemAsync(newMemberObject))
                throw new InvalidOperationException("The member was not saved.");
        }
        public Command TakeAPhotoButtonCommand
        {
            get
            {
                return takeAPhotoButtonCommand ?? (takeAPhotoButtonCommand = new Command(async (obj) => TakeAPhotoButtonClicked(obj)));
            }
        }
        /// <summary>
        /// The path is reset before capture. If the camera is unavailable or the user cancels, the
        /// method returns with the path still empty, so save skips the upload and cancel deletes
        /// nothing.
        /// </summary>
        async void TakeAPhotoButtonClicked(object obj)
        {
            PhotoLocalpath = "";
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                return;
            }


            // Requests a medium-sized photo with a fixed directory and file name.
            var file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                Directory = "Sample",
                Name = "test.jpg"
            });

            if (file == null)
            {
                return;
            }
            // The path is copied before the MediaFile is disposed. The image file on disk is what
            // the preview and the later upload read.
            PhotoLocalpath = file.Path;
            file.Dispose();

            // The Image control is used only to produce an ImageSource from the file path, and
            // that source is then assigned to the bound preview property.
            Image imageHolder = new Image();
            imageHolder.Source = ImageSource.FromFile(PhotoLocalpath);

            PhotoImageSource = imageHolder.Source;

            // Hides the take-photo button and shows the preview panel once a photo exists.
            TakeAPhotoButtonIsVisible = false;
            PhotoLayoutPanelIsVisible = true;

            // A marker value rather than a URL; the real URL is produced only by the upload during
            // save.
            PhotoUrlString = "snapped";
        }
    }
}
