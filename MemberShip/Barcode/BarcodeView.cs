using System;
using Xamarin.Forms;

namespace MemberShip.Barcode
{
    /// <summary>
    /// The camera's view. Its platform renderer sets Device once the camera is open and reports
    /// each barcode the camera reads through SendBarcodeDetected.
    /// </summary>
    public class BarcodeView : View
    {
        public static readonly BindableProperty IsAnalyzingProperty = BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(BarcodeView), false);

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public static readonly BindableProperty IsTorchOnProperty = BindableProperty.Create(nameof(IsTorchOn), typeof(bool), typeof(BarcodeView), false);

        public bool IsTorchOn
        {
            get => (bool)GetValue(IsTorchOnProperty);
            set => SetValue(IsTorchOnProperty, value);
        }

        public bool IsPreviewing { get; set; }

        public Resolution Resolution { get; set; } = Resolution.Medium;

        public int DelayBetweenAnalyzingFrames { get; set; }

        public object Device { get; set; }

        public event EventHandler<BarcodeDetectedEventArgs> BarcodeDetected;

        public void SendBarcodeDetected(ZXing.Result result)
        {
            if (IsAnalyzing)
                BarcodeDetected?.Invoke(this, new BarcodeDetectedEventArgs(result));
        }
    }

    /// <summary>
    /// Lets a detection through only when Delay milliseconds have passed since the last one.
    /// </summary>
    public class TimerRule
    {
        DateTime _last = DateTime.MinValue;

        public int Delay { get; set; } = 1000;

        public bool IsReady()
        {
            if ((DateTime.Now - _last).TotalMilliseconds < Delay)
                return false;
            _last = DateTime.Now;
            return true;
        }
    }
}
