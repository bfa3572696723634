/*
 * Pairs a ZXing barcode format with its text content; both stay settable after construction.
 */
using ZXing;

namespace MemberShip.Barcode
{
    public class BarcodeData
    {
        public BarcodeFormat Format { get; set; }
        public string Data { get; set; }

        public BarcodeData(BarcodeFormat format, string data)
        {
            Format = format;
            Data = data;
        }
    }
}
