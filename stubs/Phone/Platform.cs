// Stand-in for the phone's Xamarin.Forms platform (the device backend, which can't be had here): one main thread with its
// SynchronizationContext, Device.PlatformServices, a Ticker, the system resources, and Application.Properties kept in a file.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>The phone's main (UI) thread: everything posted to it runs there, one item at a time.</summary>
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly Dictionary<object, DateTime> _timers = new Dictionary<object, DateTime>();
        Thread _thread;
        int _busy, _requests;
        long _lastActivity = Environment.TickCount64;

        public bool IsMainThread => Thread.CurrentThread == _thread;
        public Action AfterEach;

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));
        public void Post(Action action) { Touch(); _queue.Add(action); }
        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread) { d(state); return; }
            var done = new ManualResetEventSlim();
            Post(() => { try { d(state); } finally { done.Set(); } });
            done.Wait();
        }

        /// <summary>Runs posted work until the program ends; an exception nobody caught ends the app, as on a phone.</summary>
        public void Run()
        {
            _thread = Thread.CurrentThread;
            SetSynchronizationContext(this);
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try { action(); AfterEach?.Invoke(); }
                catch (Exception e)
                {
                    Console.Out.Flush();
                    Console.Error.WriteLine("The app crashed: " + e);
                    Environment.Exit(1);
                }
                finally { Interlocked.Decrement(ref _busy); Touch(); }
            }
        }

        void Touch() => Interlocked.Exchange(ref _lastActivity, Environment.TickCount64);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            var key = new object();
            Timer timer = null;
            lock (_timers) _timers[key] = DateTime.UtcNow + interval;
            timer = new Timer(_ => Post(() =>
            {
                var again = callback();
                lock (_timers) if (again) _timers[key] = DateTime.UtcNow + interval; else _timers.Remove(key);
                if (!again) timer.Dispose();
            }), null, interval, interval);
        }

        /// <summary>Counts the app's HTTP requests in flight, so that the screen is read once their answers are in.</summary>
        public void WatchRequests() => DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.HttpRequestOut.Start") Interlocked.Increment(ref _requests);
                    else if (e.Key == "System.Net.Http.HttpRequestOut.Stop") { Interlocked.Decrement(ref _requests); Touch(); }
                }), name => name.StartsWith("System.Net.Http.HttpRequestOut"));
        }));

        /// <summary>Waits until the main thread has nothing to do: no posted work, no request or timer due soon, and a quiet time
        /// long enough for the app's own one-second waits (Task.Delay, which nothing outside can see) to end.</summary>
        public void WaitIdle(int settleMs = 1500, int maxMs = 15000)
        {
            var end = Environment.TickCount64 + maxMs;
            while (Environment.TickCount64 < end)
            {
                bool timerSoon;
                lock (_timers) timerSoon = _timers.Values.Any(due => due < DateTime.UtcNow.AddSeconds(2));
                if (_queue.Count == 0 && _busy == 0 && _requests == 0 && !timerSoon
                    && Environment.TickCount64 - Interlocked.Read(ref _lastActivity) >= settleMs)
                    return;
                Thread.Sleep(20);
            }
        }

        class Observer<T> : IObserver<T>
        {
            readonly Action<T> _next;
            public Observer(Action<T> next) => _next = next;
            public void OnNext(T value) => _next(value);
            public void OnError(Exception error) { }
            public void OnCompleted() { }
        }
    }

    /// <summary>Device.PlatformServices of the phone.</summary>
    public class PlatformServices : IPlatformServices
    {
        static readonly HttpClient Http = new HttpClient();
        readonly MainLoop _loop;
        readonly Action _quit;

        public PlatformServices(MainLoop loop, Action quit) { _loop = loop; _quit = quit; }

        public bool IsInvokeRequired => !_loop.IsMainThread;
        /// <summary>
        /// The platform is always Android and the theme always Light, whatever the host, where a
        /// phone's Android platform reports the system's night-mode setting as the theme.
        /// </summary>
        public string RuntimePlatform => Device.Android;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public void BeginInvokeOnMainThread(Action action) => _loop.Post(action);
        public Ticker CreateTicker() => new PhoneTicker(_loop);
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        /// <summary>
        /// Every name gives Color.Default here; Android's platform looks the name up among
        /// Android's own system colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);
        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();
        /// <summary>
        /// The URI is only printed; on Android the platform asks the system to open it in another
        /// app.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("(the phone opens " + uri + ")");
        public void StartTimer(TimeSpan interval, Func<bool> callback) => _loop.StartTimer(interval, callback);
        public void QuitApplication() => _quit();
        /// <summary>
        /// Every view measures as 0 by 0 here, where Android's platform measures the view's native
        /// control, so a view that takes its size from this call gets none.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        // Android's sizes in device-independent units.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
            NamedSize.Body => 16, NamedSize.Header => 96, NamedSize.Title => 24, NamedSize.Subtitle => 16, NamedSize.Caption => 12,
            _ => 14,
        };
    }

    /// <summary>The app's own storage (UriImageSource keeps its image cache there): the folder of the properties file.</summary>
    public class AppStorage : IIsolatedStorageFile
    {
        static string Full(string path) => System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(PropertiesFile.Path)), path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult((DateTimeOffset)File.GetLastWriteTimeUtc(Full(path)));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    /// <summary>The animation ticker: sends its signals on the main thread, 60 times a second while enabled.</summary>
    public class PhoneTicker : Ticker
    {
        readonly MainLoop _loop;
        Timer _timer;
        public PhoneTicker(MainLoop loop) => _loop = loop;
        protected override void EnableTimer() => _timer = new Timer(_ => _loop.Post(() => SendSignals()), null, 16, 16);
        protected override void DisableTimer() { _timer?.Dispose(); _timer = null; }
    }

    public class PhoneDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// The screen is fixed at 1080 by 1920 pixels at scale 3, that is 360 by 640 units, where a
        /// phone reports its own display.
        /// </summary>
        public override Size PixelScreenSize => new Size(1080, 1920);
        public override Size ScaledScreenSize => new Size(360, 640);
        public override double ScalingFactor => 3;
    }

    /// <summary>The system resources that Application merges (none on this phone).</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Keeps Application.Properties as JSON in the file that SELSANO_PROPERTIES names (default ~/.selsano/properties.json).</summary>
    public class PropertiesFile : IDeserializer
    {
        public static string Path => Environment.GetEnvironmentVariable("SELSANO_PROPERTIES") is string p && p != ""
            ? p : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".selsano", "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            IDictionary<string, object> properties = new Dictionary<string, object>();
            if (File.Exists(Path))
                foreach (var p in JsonDocument.Parse(File.ReadAllText(Path)).RootElement.EnumerateObject())
                    properties[p.Name] = p.Value.ValueKind switch
                    {
                        JsonValueKind.String => p.Value.GetString(),
                        JsonValueKind.True => true,
                        JsonValueKind.False => false,
                        JsonValueKind.Number => p.Value.TryGetInt64(out var l) ? l : p.Value.GetDouble(),
                        _ => p.Value.GetRawText(),
                    };
            return Task.FromResult(properties);
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
            File.WriteAllText(Path, JsonSerializer.Serialize(properties, new JsonSerializerOptions { WriteIndented = true }));
            return Task.CompletedTask;
        }
    }
}
