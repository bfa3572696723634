/*
 * Builds a new Item from the page's bound fields, lets the user optionally attach a camera photo,
 * and hands the Item to MessagingCenter subscribers. Taking a photo stores the file's local path
 * in PhotoLocalpath, and both Save and Cancel read that path. On Save, the photo is uploaded
 * through ImageService and the returned string becomes PhotoUrl, with a placeholder used
 * otherwise; the Item is then sent as "AddItem" and the modal page is popped. On Cancel, the
 * captured file is deleted before the page is popped.
 */
using System;
using System.IO;

using Membership.Models;
using Plugin.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Membership.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddNewItemPage : ContentPage
    {
        public Item Item { get; set; }
        /// <summary>
        /// A null or empty value means no photo has been taken.
        /// </summary>
        public string PhotoLocalpath { get; set; }

        DateTime selectedBaptizedDate;
        DateTime selectedJoinedDate;
        ImageService imageService = new ImageService();

        public AddNewItemPage()
        {
            InitializeComponent();

            const string errorMessage = "We apologize but an error has occurred in our application.\n" +
                                        "We are currently working on the problem.\nPlease try again later.";

            try
            {
                Item = new Item
                {
                    LastName = "",
                    FirstName = "",
                    Email = "",
                    Joined = DateTime.Today
                };
                // Bindings resolve against the page itself, so XAML paths reach the Item through
                // this page's properties.
                BindingContext = this;

            }
            catch (Exception ex)
            {
                // This call is not awaited because a constructor cannot await, so the alert is
                // only queued here.
                DisplayAlert(nameof(AddNewItemPage), errorMessage + "\n" + ex.Message, "OK");
            }
        }
        async void CancelButton_OnClicked(object sender, EventArgs e)
        {
            try
            {
                // Delete previously taken photo if it exists

                if (File.Exists(PhotoLocalpath))
                {
                    File.Delete(PhotoLocalpath);
                }
            }
            catch
            {
                // Not critical to do anything if photo not deleted so do nothing
            }

            // The page is popped even if deleting the photo failed, because the catch above
            // swallows that error.
            await Navigation.PopModalAsync();
        }


        async void SaveButton_OnClicked(object sender, EventArgs e)
        {
            // Return blank imageToUpload if no photo file selected
            Item.PhotoUrl = "Blank imageToUpload";
            // This stays as the placeholder if the file is missing or the upload throws, so the
            // Item is still saved without a real photo URL.
            string imageToUpload = "Blank imageToUpload";
            FileStream photoFile = null;

            if (!string.IsNullOrEmpty(PhotoLocalpath))
            {

                try
                {
                    // A whitespace-only path passes the IsNullOrEmpty check above but is rejected
                    // here.
                    if ((PhotoLocalpath.Trim().Length > 0) && File.Exists(PhotoLocalpath))
                    {

                        photoFile = File.OpenRead(PhotoLocalpath);
                        imageToUpload = await imageService.UploadImageAsync(photoFile);
                    }

                    // Assigns PhotoUrl
                    Item.PhotoUrl = imageToUpload;
                }
                catch (Exception) // if loading Image fails then saveitem without imageToUpload
                {
                    // Do nothing so then blank photoFile used in save item call
                }
                finally
                {
                    // Disposing in finally releases the file handle even when the upload throws.
                    if (photoFile != null)
                    {
                        photoFile.Dispose();
                    }
                }
            }

            // Subscribers receive this page as the sender and the Item as the argument.
            MessagingCenter.Send(this, "AddItem", Item);

            await Navigation.PopModalAsync();

        }

        void BaptizedDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            selectedBaptizedDate = e.NewDate.Date;
        }


        void JoinedDatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            selectedJoinedDate = e.NewDate.Date;
        }

        // Using Media plugin to help with image capture


        async void TakeAPhotoButton_OnClicked(object sender, EventArgs e)
        {
            // Clearing the path first means a failed or cancelled capture leaves no path from an
            // earlier photo.
            PhotoLocalpath = "";

            // Take a photo
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
                return;
            }

            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                PhotoSize = Plugin.Media.Abstractions.PhotoSize.Medium,
                Directory = "Sample",
                Name = "test.jpg"
            });

            // TakePhotoAsync returns null when the user backs out of the camera.
            if (file == null)
                return;

            //displaying file location
            await DisplayAlert("File Location", file.Path, "OK");

            // Get the computer path of the file to upload later
            PhotoLocalpath = file.Path;

            // Disposing the MediaFile does not delete the saved image, so the path stays usable
            // for the preview and the later upload.
            file.Dispose();

            photoImage.Source = ImageSource.FromFile(PhotoLocalpath);
            photoLayoutPanel.IsVisible = true;
            urlString.Text = "snapped";
        }
    }
}
