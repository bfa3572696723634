/*
 * Carries a ZXing decode result to barcode-detection handlers and names the camera and resolution
 * options a scanner can be set to.
 */
using System;

namespace MemberShip.Barcode
{
    public class BarcodeDetectedEventArgs : EventArgs
    {
        public BarcodeDetectedEventArgs(ZXing.Result result)
        {
            Result = result;
        }

        public ZXing.Result Result { get; private set; }
    }

    public enum Camera
    {
        Rear,
        Front
    }

    public enum Resolution
    {
        VeryLow,
        Low,
        Physical,
        Medium,
        High
    }
}
