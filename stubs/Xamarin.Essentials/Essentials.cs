// Stand-in for Xamarin.Essentials on the phone stand-in: the real package throws off a phone.
// Preferences live in a JSON file (PHONE_PREFS, else ~/.membership-phone/prefs.json), so a saved
// login survives a restart, and FileSystem.AppDataDirectory is that file's folder; Launcher, Browser
// and Share print what they open or share; Geolocation gives the stand-in device's location
// (PHONE_LOCATION "lat,lon", else Seoul City Hall).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object Gate = new object();

        internal static string FilePath =>
            Environment.GetEnvironmentVariable("PHONE_PREFS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".membership-phone", "prefs.json");

        static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();
            using (var stream = File.OpenRead(FilePath))
                return (Dictionary<string, string>)Serializer.ReadObject(stream);
        }

        static void Save(Dictionary<string, string> values)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            using (var stream = File.Create(FilePath))
                Serializer.WriteObject(stream, values);
        }

        static DataContractJsonSerializer Serializer =>
            new DataContractJsonSerializer(typeof(Dictionary<string, string>), new DataContractJsonSerializerSettings { UseSimpleDictionaryFormat = true });

        public static string Get(string key, string defaultValue)
        {
            lock (Gate)
                return Load().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
        }

        public static bool ContainsKey(string key)
        {
            lock (Gate)
                return Load().ContainsKey(key);
        }

        public static void Clear()
        {
            lock (Gate)
                Save(new Dictionary<string, string>());
        }
    }

    public static class Launcher
    {
        public static Task<bool> CanOpenAsync(string uri)
        {
            // Any absolute URI counts as openable here; Xamarin.Essentials asks the platform
            // whether an app can handle it.
            return Task.FromResult(Uri.TryCreate(uri, UriKind.Absolute, out _));
        }

        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[launcher] opened " + uri);
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred
    }

    public static class Browser
    {
        public static Task<bool> OpenAsync(Uri uri, BrowserLaunchMode launchMode)
        {
            Console.WriteLine("[browser] opened " + uri);
            return Task.FromResult(true);
        }

        public static Task<bool> OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            return OpenAsync(new Uri(uri), launchMode);
        }
    }

    /// <summary>The stand-in device is an Android phone, as in Plugin.DeviceInfo's stand-in.</summary>
    public sealed class DevicePlatform
    {
        DevicePlatform()
        {
        }

        public static DevicePlatform Android { get; } = new DevicePlatform();
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;
    }

    /// <summary>The app's files live beside the preferences file.</summary>
    public static class FileSystem
    {
        public static string AppDataDirectory => Directory.CreateDirectory(Path.GetDirectoryName(Preferences.FilePath)).FullName;
    }

    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static Task RequestAsync(ShareFileRequest request)
        {
            Console.WriteLine("[share] " + request.Title + ": " + request.File.FullPath);
            return Task.CompletedTask;
        }
    }

    public enum PermissionStatus
    {
        Granted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            /// <summary>
            /// Every permission reports Granted here without asking; Xamarin.Essentials checks and
            /// requests the platform permission, which the user can deny.
            /// </summary>
            public virtual Task<PermissionStatus> CheckStatusAsync() => Task.FromResult(PermissionStatus.Granted);

            public virtual Task<PermissionStatus> RequestAsync() => Task.FromResult(PermissionStatus.Granted);
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class StorageRead : BasePermission
        {
        }

        public class StorageWrite : BasePermission
        {
        }

        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return new TPermission().RequestAsync();
        }
    }

    public enum GeolocationAccuracy
    {
        Medium
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
        }
    }

    public class Location
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        /// <summary>
        /// The request's accuracy and timeout and the cancel token are ignored here; the real call
        /// queries the device's location service and can fail or time out.
        /// </summary>
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            var parts = (Environment.GetEnvironmentVariable("PHONE_LOCATION") ?? "37.5663,126.9779").Split(',');
            return Task.FromResult(new Location { Latitude = double.Parse(parts[0]), Longitude = double.Parse(parts[1]) });
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    public class PermissionException : UnauthorizedAccessException
    {
    }

    public enum NetworkAccess
    {
        Internet
    }

    public static class Connectivity
    {
        /// <summary>
        /// Always Internet in this stub; the real property follows the device's connection.
        /// </summary>
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }
}
