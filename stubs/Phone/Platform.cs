// The phone stand-in's platform part: what a phone's platform project gives Xamarin.Forms
// (main thread, timers, sizes, resources), here on one console thread.
using System;
using System.Collections.Concurrent;
using System.Diagnostics.Tracing;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// The main thread: work posted to it runs when the phone pumps. A repeating timer's ticks run
    /// too but are no pending work: they don't keep the phone from being idle.
    /// </summary>
    public class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(Action Action, bool Tick)> _queue = new BlockingCollection<(Action, bool)>();

        public Thread Thread { get; private set; }

        /// <summary>Makes the calling thread the main thread.</summary>
        public void Enter()
        {
            Thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add((() => d(state), false));

        public void Invoke(Action action, bool tick = false) => _queue.Add((action, tick));

        /// <summary>Drops the work still waiting, as a process that ends does.</summary>
        public void Clear()
        {
            while (_queue.TryTake(out _))
            {
            }
        }

        /// <summary>Runs posted work until none but ticks comes for quietMs, or until timeoutMs.</summary>
        public void Pump(int quietMs, int timeoutMs)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            var quiet = DateTime.UtcNow.AddMilliseconds(quietMs);
            while (DateTime.UtcNow < end)
            {
                var wait = (int)(quiet - DateTime.UtcNow).TotalMilliseconds;
                if (wait < 0 || !_queue.TryTake(out var work, wait))
                    return;
                work.Action();
                if (!work.Tick)
                    quiet = DateTime.UtcNow.AddMilliseconds(quietMs);
            }
        }

        /// <summary>Runs posted work for ms, however quiet.</summary>
        public void Run(int ms)
        {
            var end = DateTime.UtcNow.AddMilliseconds(ms);
            while (DateTime.UtcNow < end)
                if (_queue.TryTake(out var work, 20))
                    work.Action();
        }
    }

    /// <summary>
    /// The app's calls to its server, seen through the runtime's HTTP events: the app makes them
    /// off the main thread, so a screen is shown only after the replies have come back.
    /// </summary>
    class ServerCalls : EventListener
    {
        int _open;
        DateTime _lastReply;

        /// <summary>A call is open, or a reply came less than 300 ms ago and may still be on its way to the screen.</summary>
        public bool Busy => _open > 0 || DateTime.UtcNow < _lastReply.AddMilliseconds(300);

        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref _open);
            else if (e.EventName == "RequestStop")
            {
                _lastReply = DateTime.UtcNow;
                Interlocked.Decrement(ref _open);
            }
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly MainThread _main;

        public PlatformServices(MainThread main)
        {
            _main = main;
        }

        public bool IsInvokeRequired => Thread.CurrentThread != _main.Thread;

        public string RuntimePlatform => Device.Android;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _main.Invoke(action);

        public Ticker CreateTicker() => new PhoneTicker(_main);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
        {
            var sb = new StringBuilder();
            foreach (var b in MD5.HashData(Encoding.UTF8.GetBytes(input)))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Large: return 18;
                case NamedSize.Title: return 24;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
                return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new Storage();

        public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] opened " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _main.Invoke(() =>
            {
                if (!callback())
                    timer.Dispose();
            }), null, interval, interval);
        }

        public void QuitApplication()
        {
        }

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, PhoneDevice.ScreenWidth), 40));
    }

    /// <summary>Drives animations at 60 frames a second on the main thread.</summary>
    class PhoneTicker : Ticker
    {
        readonly MainThread _main;
        Timer _timer;

        public PhoneTicker(MainThread main)
        {
            _main = main;
        }

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _main.Invoke(() => SendSignals(), true), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    /// <summary>The app's own storage (the image cache), in a temporary folder.</summary>
    class Storage : IIsolatedStorageFile
    {
        static readonly string Root = Path.Combine(Path.GetTempPath(), "membership-phone-store");

        static string At(string path) => Path.Combine(Root, path);

        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(At(path)));

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(At(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(At(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(At(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
            Task.FromResult<Stream>(new FileStream(At(path), mode, access, share));
    }

    class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
