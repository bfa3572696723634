using System;
using Xamarin.Forms;
using MemberShip.Extensions;
using ZXing;

namespace MemberShip.Barcode
{
    public partial class BarcodeScanner : ContentView
    {
        public BarcodeScanner()
        {
            InitializeComponent();
            barcodeView.BindingContext = this;
            barcodeView.BarcodeDetected += BarcodeView_BarcodeDetected;
        }

        readonly TimerRule timerRule = new TimerRule();

        #region Properties

        /// <summary>
        /// There is no change callback here; stopping is handled in the CLR setter below instead.
        /// </summary>
        public static readonly BindableProperty IsScanningProperty = BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(BarcodeScanner), false);

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set
            {
                SetValue(IsScanningProperty, value);
                // Only assignments through this setter stop analysis, because values set by XAML
                // or bindings go straight to SetValue. Stopping is skipped while
                // barcodeView.Device is null.
                if (barcodeView.Device != null && value == false) ScanningComplete();
            }
        }

        /// <summary>
        /// Change callbacks fire only when the value differs, so a property left at its default is
        /// never pushed to barcodeView.
        /// </summary>
        public static readonly BindableProperty IsPreviewingProperty = BindableProperty.Create(nameof(IsPreviewing), typeof(bool), typeof(BarcodeScanner), false,
            propertyChanged: (b, o, n) => (b as BarcodeScanner).barcodeView.IsPreviewing = (bool)n);

        public bool IsPreviewing
        {
            get => (bool)GetValue(IsPreviewingProperty);
            set => SetValue(IsPreviewingProperty, value);
        }

        public static readonly BindableProperty ResolutionProperty = BindableProperty.Create(nameof(Resolution), typeof(Resolution), typeof(BarcodeScanner), Resolution.Medium,
            propertyChanged: (b, o, n) => (b as BarcodeScanner).barcodeView.Resolution = (Resolution)n);

        public Resolution Resolution
        {
            get => (Resolution)GetValue(ResolutionProperty);
            set => SetValue(ResolutionProperty, value);
        }

        /// <summary>
        /// This goes to timerRule. barcodeView's own frame delay is set separately in XAML.
        /// </summary>
        public static readonly BindableProperty DelayBetweenDetectionsProperty = BindableProperty.Create(nameof(DelayBetweenDetections), typeof(int), typeof(BarcodeScanner), 1000,
            propertyChanged: (b, o, n) => (b as BarcodeScanner).timerRule.Delay = (int)n);

        public int DelayBetweenDetections
        {
            get => (int)GetValue(DelayBetweenDetectionsProperty);
            set => SetValue(DelayBetweenDetectionsProperty, value);
        }

        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(BarcodeScanner), false,
            propertyChanged: (b, o, n) => (b as BarcodeScanner).barcodeView.IsTorchOn = (bool)n);

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }

        public static readonly BindableProperty BarcodeDetectedCommandProperty = BindableProperty.Create(nameof(BarcodeDetectedCommand), typeof(System.Windows.Input.ICommand), typeof(BarcodeScanner));

        // Command is executed when a barcode is successfully detected for the first time after scanning has been started.
        public System.Windows.Input.ICommand BarcodeDetectedCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(BarcodeDetectedCommandProperty);
            set => SetValue(BarcodeDetectedCommandProperty, value);
        }

        public static readonly BindableProperty ErrorOccuredCommandProperty = BindableProperty.Create(nameof(ErrorOccuredCommand), typeof(System.Windows.Input.ICommand), typeof(BarcodeScanner));

        // Command is executed if an error occured while detecting barcodes.
        // e.g. may happen if the view is navigated to another view and other errors.
        public System.Windows.Input.ICommand ErrorOccuredCommand
        {
            get => (System.Windows.Input.ICommand)GetValue(ErrorOccuredCommandProperty);
            set => SetValue(ErrorOccuredCommandProperty, value);
        }
        #endregion

        #region Events

        // This event is executed when a barcode is successfully detected for the first time after scanning has been started.
        public EventHandler<BarcodeDetectedEventArgs> OnBarcodeDetected;

        // This event is executed if an error occured while detecting barcodes.
        // e.g. may happen if the view is navigated to another view and other errors.
        public EventHandler<Exception> OnErrorOccured;

        #endregion

        #region Methods

        // Method for starting to scan barcodes.
        public void StartScanning()
        {
            // Starts analysis directly, so IsScanning keeps its current value.
            barcodeView.IsAnalyzing = true;
            ScanningStarted();
        }

        // Method called after scanning has been stopped (via IsScanning).
        void ScanningComplete()
        {
            barcodeView.IsAnalyzing = false;
            // Clearing the torch through the bindable property lets its change callback switch
            // barcodeView's torch off too.
            IsTorchOn = false;
         }

        void BarcodeView_BarcodeDetected(object sender, BarcodeDetectedEventArgs e)
        {
            if (!timerRule.IsReady())
                return;
            OnBarcodeDetected?.Invoke(this, e);
            BarcodeDetectedCommand?.Execute(new BarcodeData(e.Result.BarcodeFormat, e.Result.Text));
        }

        void ScanningStarted()
        {
         }

        #endregion
    }
}
