// Stand-ins for the C#-only packages ZXing.Net.Mobile.Forms, Plugin.FirebasePushNotification,
// Plugin.DeviceInfo and Plugin.Permissions. ZXing.Net draws the barcodes; the phone stand-in
// raises the push events as a phone's platform code would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Plugin.DeviceInfo.Abstractions;
using Plugin.FirebasePushNotification.Abstractions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace ZXing.Net.Mobile.Forms
{
    /// <summary>An Image whose source is the barcode of BarcodeValue, drawn by ZXing.Net as a bitmap.</summary>
    public class ZXingBarcodeImageView : Image
    {
        public static readonly BindableProperty BarcodeValueProperty =
            BindableProperty.Create(nameof(BarcodeValue), typeof(string), typeof(ZXingBarcodeImageView), null,
                propertyChanged: (b, o, n) => ((ZXingBarcodeImageView)b).Draw());

        public BarcodeFormat BarcodeFormat { get; set; } = BarcodeFormat.QR_CODE;

        public EncodingOptions BarcodeOptions { get; set; } = new EncodingOptions { Width = 300, Height = 300 };

        public string BarcodeValue
        {
            get { return (string)GetValue(BarcodeValueProperty); }
            set { SetValue(BarcodeValueProperty, value); }
        }

        public PixelData Pixels { get; private set; }

        void Draw()
        {
            if (string.IsNullOrEmpty(BarcodeValue))
                return;
            var writer = new BarcodeWriterPixelData { Format = BarcodeFormat, Options = BarcodeOptions };
            var pixels = Pixels = writer.Write(BarcodeValue);
            Source = ImageSource.FromStream(() => new MemoryStream(ToBitmap(pixels)));
        }

        static byte[] ToBitmap(PixelData pixels)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            int size = pixels.Width * pixels.Height * 4;
            writer.Write((ushort)0x4D42);
            writer.Write(54 + size);
            writer.Write(0);
            writer.Write(54);
            writer.Write(40);
            writer.Write(pixels.Width);
            writer.Write(-pixels.Height);
            writer.Write((ushort)1);
            writer.Write((ushort)32);
            writer.Write(0);
            writer.Write(size);
            writer.Write(new byte[16]);
            writer.Write(pixels.Pixels);
            return stream.ToArray();
        }
    }
}

namespace Plugin.FirebasePushNotification.Abstractions
{
    public class FirebasePushNotificationResponseEventArgs : EventArgs
    {
        public string Identifier { get; set; }

        public IDictionary<string, object> Data { get; set; }
    }

    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public string Token { get; set; }
    }
}

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationManager
    {
        /// <summary>The manager of a phone that holds token already, or none yet.</summary>
        public FirebasePushNotificationManager(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationOpened;

        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;

        public event EventHandler OnNotificationDeleted;

        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;

        /// <summary>Topics are the messaging service's part: nothing here sends to a topic.</summary>
        public void Subscribe(string topic)
        {
        }

        /// <summary>The platform's part: a notification was tapped.</summary>
        public void SendOpened(IDictionary<string, object> data)
        {
            OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs { Data = data });
        }

        /// <summary>The platform's part: the messaging service issued a new token.</summary>
        public void SendTokenRefresh(string token)
        {
            Token = token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs { Token = token });
        }
    }

    /// <summary>Current is set by the phone stand-in on each launch, as a new process has a new one.</summary>
    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; set; }
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }

    public enum Idiom
    {
        Phone
    }
}

namespace Plugin.DeviceInfo
{
    /// <summary>The stand-in device: an Android phone running app version 1.0.0.</summary>
    public class DeviceInfoImplementation
    {
        public string AppVersion => "1.0.0";

        public Platform Platform => Platform.Android;

        public string DeviceName => "phone stand-in";

        public Idiom Idiom => Idiom.Phone;

        public Version Version => new Version(11, 0);
    }

    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }
}

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera
    }

    public enum PermissionStatus
    {
        Granted
    }
}

namespace Plugin.Permissions
{
    /// <summary>The stand-in device grants every permission asked for.</summary>
    public class PermissionsImplementation
    {
        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(PermissionStatus.Granted);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var permission in permissions)
                result[permission] = PermissionStatus.Granted;
            return Task.FromResult(result);
        }
    }

    public static class CrossPermissions
    {
        public static PermissionsImplementation Current { get; } = new PermissionsImplementation();
    }
}
