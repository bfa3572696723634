/*
 * Drives a barcode scanner page: the scanner view binds IsPreviewing, IsTorchOn and the two
 * commands, and the page shows BarcodeString and ResultString. On a detection the handler hops to
 * the main thread, takes a reading only while previewing is on, stores its text, switches
 * previewing off, raises OnDetected with the raw data and pops the page off the navigation stack.
 * Scanner errors are only written to the console.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using ZXing.Net.Mobile.Forms;
using MemberShip.Barcode;
using Xamarin.Forms;

namespace MemberShip.ViewModel
{
    public class BarcodePageViewModel : INotifyPropertyChanged
    {
        private string barcodeString = string.Empty;
        private string resultString = string.Empty;
        private bool isTorchOn;
        private bool isPreviewing = true;

        private ICommand barcodeDetectedCommand;
        private ICommand errorOccuredCommand;

        public event EventHandler<string> OnDetected;
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public string BarcodeString
        {
            get => barcodeString;
            set
            {
                barcodeString = value;
                RaisePropertyChanged(nameof(BarcodeString));
            }
        }

        public string ResultString
        {
            get => resultString;
            set
            {
                resultString = value;
                RaisePropertyChanged(nameof(ResultString));
            }
        }

        public bool IsTorchOn
        {
            get => isTorchOn;
            set
            {
                isTorchOn = value;
                RaisePropertyChanged(nameof(IsTorchOn));
            }
        }

        public bool IsPreviewing
        {
            get => isPreviewing;
            set
            {
                isPreviewing = value;
                RaisePropertyChanged(nameof(IsPreviewing));
            }
        }

        /// <summary>
        /// Built on first read and cached in the field, so the view binds to the same command
        /// instance each time.
        /// </summary>
        public ICommand BarcodeDetectedCommand => barcodeDetectedCommand ?? (barcodeDetectedCommand = new Command<BarcodeData>((e) =>
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // A reading queued before the first one stopped the preview is dropped.
                if (!IsPreviewing)
                {
                    return;
                }
                // The empty-string fallback applies to the displayed text only; OnDetected
                // receives e.Data unchanged, which may be null.
                BarcodeString = e.Data ?? "";
                ResultString = "적립화면으로 이동합니다.";
                IsPreviewing = false;
                // Invoke is called without a null check, so a handler must be subscribed before a
                // reading arrives.
                OnDetected.Invoke(this, e.Data);
                Application.Current.MainPage.Navigation.PopAsync();
            });
        }));

        public ICommand ErrorOccuredCommand => errorOccuredCommand ?? (errorOccuredCommand = new Command<Exception>((error) =>
        {
            Console.WriteLine("Barcode Scanner Error : " + error.ToString());
        }));
    }
}
