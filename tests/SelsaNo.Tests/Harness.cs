// Test helpers: the app runs on the phone stand-in's headless platform (stubs/Phone), one main thread for all
// tests, and the backend stand-in (stubs/Server) runs on a free loopback port, as the README's start command does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Phone;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SelsaNo.Tests
{
    public static class TestPhone
    {
        public static readonly MainLoop Loop = new MainLoop();
        public static readonly List<AlertArguments> Alerts = new List<AlertArguments>();
        /// <summary>What the user answers to the alerts that come: yes (accept) or no.</summary>
        public static bool Answer = true;
        public static bool Quitted;

        static TestPhone()
        {
            Device.PlatformServices = new PlatformServices(Loop, () => Quitted = true);
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new PhoneDeviceInfo();
            Ticker.SetDefault(new PhoneTicker(Loop));
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, PropertiesFile>();
            Loop.WatchRequests();
            Loop.AfterEach = new Phone.Phone(Loop).Refresh;
            MessagingCenter.Subscribe<Page, AlertArguments>(Alerts, Page.AlertSignalName, (page, args) =>
            {
                Alerts.Add(args);
                args.SetResult(Answer && args.Accept != null);
            });
            new Thread(Loop.Run) { IsBackground = true }.Start();
        }

        /// <summary>Starts a new App, as the phone does, with these properties stored from an earlier run.</summary>
        public static App Start(IDictionary<string, object> properties = null)
        {
            var path = Path.Combine(Path.GetTempPath(), "selsano-tests", Guid.NewGuid() + ".json");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(properties ?? new Dictionary<string, object>()));
            Environment.SetEnvironmentVariable("SELSANO_PROPERTIES", path);
            Alerts.Clear();
            Answer = true;
            Quitted = false;
            return Run(() =>
            {
                var app = new App();
                Application.SetCurrentApplication(app);
                app.SendStart();
                return app;
            });
        }

        /// <summary>Restarts the app with what it stored.</summary>
        public static App Restart()
        {
            Run(() => Application.Current.SavePropertiesAsync());
            return Start(new PropertiesFile().DeserializePropertiesAsync().Result
                .ToDictionary(p => p.Key, p => p.Value));
        }

        /// <summary>Runs work on the main thread, waits for it and for the app to settle, and gives its result.</summary>
        public static T Run<T>(Func<T> work) => Run(() => Task.FromResult(work()));

        public static void Run(Action work) => Run(() => { work(); return true; });

        public static void Run(Func<Task> work) => Run(async () => { await work(); return true; });

        public static T Run<T>(Func<Task<T>> work)
        {
            var done = new TaskCompletionSource<T>();
            Loop.Post(async () =>
            {
                try { done.SetResult(await work()); }
                catch (Exception e) { done.SetException(e); }
            });
            if (!done.Task.Wait(TimeSpan.FromSeconds(30))) throw new TimeoutException("the app did not finish");
            Loop.WaitIdle();
            return done.Task.Result;
        }

        /// <summary>The page on top: the last modal page, else the navigation page's current page.</summary>
        public static Page TopPage => Run(() =>
        {
            var main = Application.Current.MainPage;
            return main.Navigation.ModalStack.LastOrDefault() ?? (main as NavigationPage)?.CurrentPage ?? main;
        });
    }

    /// <summary>The backend stand-in, started on a free loopback port with its seed data; the app's hosts point at it.</summary>
    public sealed class Backend : IDisposable
    {
        readonly Process _server;
        public string Url { get; }

        public Backend()
        {
            var root = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(root.FullName, "SelsaNo.sln"))) root = root.Parent;
            var configuration = new DirectoryInfo(AppContext.BaseDirectory).Parent.Name;
            var dll = Path.Combine(root.FullName, "stubs", "Server", "bin", configuration, "net10.0", "Server.dll");
            _server = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" --urls http://127.0.0.1:0") { RedirectStandardOutput = true, RedirectStandardError = true });
            string line;
            while ((line = _server.StandardOutput.ReadLine()) != null && !line.Contains("Now listening on:")) { }
            if (line == null) throw new Exception("the backend did not start: " + _server.StandardError.ReadToEnd());
            Url = line.Substring(line.IndexOf("http")).Trim();
            _server.StandardOutput.BaseStream.CopyToAsync(Stream.Null);
            AppDomain.CurrentDomain.ProcessExit += (sender, e) => Dispose();
            Environment.SetEnvironmentVariable("SELSANO_APP_SERVER_URL", Url);
            Environment.SetEnvironmentVariable("SELSANO_SHOP_BACKEND_URL", Url);
            Environment.SetEnvironmentVariable("SELSANO_SHOP_URL", Url + "/");
        }

        public void Dispose()
        {
            if (_server.HasExited) return;
            _server.Kill();
            _server.WaitForExit();
        }
    }
}
