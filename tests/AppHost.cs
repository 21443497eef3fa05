/*
 * Boots the app in-process and lets tests drive it from another thread. The constructor points the
 * config folder and the scanner's codes file at a per-host folder, sends console output into one
 * shared buffer, and can start a StandInServer. It then starts a background thread that prepares
 * the main looper, queues a start of the MainLauncher activity and loops. Run posts work to that
 * looper and blocks until it is done. WaitFor, Find, ConnectManually, Page and WebView all go
 * through Run, so the element access they do happens on the looper thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection;
using Cyteza.Ets.Inside.Discovery;
using Cyteza.Ets.Inside.Droid;
using Cyteza.Ets.Inside.Droid.Custom_Renderer;
using EtsInsideServer;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using WebView = Android.Webkit.WebView;
using Application = Xamarin.Forms.Application;

namespace Cyteza.Ets.Inside.Tests
{
    /// <summary>
    /// Starts the app as the launcher does, on its own main loop, with a server stand-in beside it;
    /// app data and the camera's codes file live in a folder of the test's own.
    /// </summary>
    public sealed class AppHost : IDisposable
    {
        /// <summary>
        /// AppJobsTests hard-codes 18081 in its ServerUrl, so that value and this one must change
        /// together.
        /// </summary>
        public const int ServerPort = 18081;

        /// <summary>
        /// Static, so it is shared by every host in the process and is reset by each new one.
        /// Console output, each StandInServer log and Printed all use it under a lock on this
        /// writer.
        /// </summary>
        private static readonly StringWriter Output = new StringWriter();

        /// <summary>
        /// Run uses it to choose between calling directly and posting. Dispose quits it, which ends
        /// that thread's Loop.
        /// </summary>
        private readonly Looper _looper;

        static AppHost()
        {
            // One discovery client for the process, as on a device, pointed at this machine.
            DependencyService.RegisterSingleton<IDiscoveryClient>(new DiscoveryClientAndroid { Hostname = "localhost" });
        }

        /// <summary>
        /// A null dataFolder gives a fresh temp folder. Passing an earlier host's folder reuses its
        /// saved data, which is how a restart is simulated. With withServer false, Server stays
        /// null until StartServer runs.
        /// </summary>
        public AppHost(string dataFolder = null, bool withServer = true)
        {
            DataFolder = dataFolder ?? Directory.CreateTempSubdirectory().FullName;
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", DataFolder);
            Environment.SetEnvironmentVariable(ZXing.Mobile.MobileBarcodeScanner.CodesFileVariable, CodesFile);
            // Creates or empties the codes file, so a reused folder carries no codes from an
            // earlier host.
            File.WriteAllText(CodesFile, string.Empty);
            lock (Output)
            {
                // The app thread, the server and the test thread can all write at once, hence the
                // synchronized wrapper. Clearing under the lock that Printed also takes makes
                // Printed start at this host.
                Console.SetOut(TextWriter.Synchronized(Output));
                Output.GetStringBuilder().Clear();
            }
            // Drops any Application left by an earlier host, so the final WaitFor passes only once
            // this launch has built its own MainPage.
            Application.Current = null;
            if (withServer)
            {
                StartServer();
            }

            // Single throws if no activity, or more than one, is marked MainLauncher.
            var launcher = typeof(MainActivity).Assembly.GetTypes()
                .Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            // Signals only that the looper is prepared and the start is queued, so
            // Looper.MainLooper can be read below. The activity itself starts once Loop runs.
            var started = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                var looper = Looper.PrepareMainLooper();
                looper.Post(() => Android.App.Application.Context.StartActivity(new Intent(Android.App.Application.Context, launcher)));
                started.Set();
                looper.Loop();
            }) { IsBackground = true };
            thread.Start();
            started.Wait();
            _looper = Looper.MainLooper;
            // The constructor returns once a MainPage exists, or fails the test after ten seconds.
            WaitFor(() => Application.Current?.MainPage != null);
        }

        public string DataFolder { get; }

        public string CodesFile => Path.Combine(DataFolder, "codes.txt");

        public StandInServer Server { get; private set; }

        public static string Printed
        {
            get
            {
                lock (Output)
                {
                    return Output.ToString();
                }
            }
        }

        public Page Page => Run(() => Application.Current.MainPage);

        /// <summary>
        /// Its log goes to the shared writer, so server lines appear in Printed among the app's
        /// output.
        /// </summary>
        public void StartServer()
        {
            Server = new StandInServer("Project", "1.0", IPAddress.Loopback, ServerPort, TextWriter.Synchronized(Output));
        }

        /// <summary>
        /// Runs the action on the main thread, as the user's touch would, and waits for it.
        /// </summary>
        public T Run<T>(Func<T> action)
        {
            // On the looper thread the action runs inline, because posting and then waiting there
            // would block the very thread that must run it.
            if (_looper.IsCurrentThread)
            {
                return action();
            }
            // result is written on the looper thread and read only after done is set.
            var result = default(T);
            var done = new ManualResetEventSlim();
            _looper.Post(() =>
            {
                result = action();
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)), $"the main thread does not answer; printed:\n{Printed}");
            return result;
        }

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>
        /// Polls every 50 ms. The deadline is checked only after a false result, so a condition
        /// that is already true passes even with seconds 0.
        /// </summary>
        public void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!Run(condition))
            {
                Assert.True(DateTime.UtcNow < deadline, $"timed out; printed:\n{Printed}");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Returns the first T under the current main page that matches, or null. With no match
        /// given, it returns the first T found.
        /// </summary>
        public T Find<T>(Func<T, bool> match = null) where T : Element
        {
            return Run(() => ((IElementController)Application.Current.MainPage).Descendants().OfType<T>().FirstOrDefault(match ?? (e => true)));
        }

        /// <summary>
        /// Types the address in manual mode and presses connect, as the user does.
        /// </summary>
        public void ConnectManually(string address)
        {
            WaitFor(() => Find<DeviceSelectionView>()?.FindByName<SegmentedButton>("ManualButton") != null);
            Run(() => ((IButtonController)Find<DeviceSelectionView>().FindByName<SegmentedButton>("ManualButton")).SendClicked());
            WaitFor(() => Find<ManualConnectionView>() != null);
            // The address is set and the button clicked in one posted action, and the first Entry
            // in the tree is taken to be the address box.
            Run(() =>
            {
                Find<Entry>().Text = address;
                ((IButtonController)Find<ManualConnectionView>().FindByName<Button>("ConnectButton")).SendClicked();
            });
        }

        /// <summary>
        /// The Android web view that shows the browser page's CustomWebView.
        /// </summary>
        public WebView WebView => Run(() => ((CustomWebViewRenderer)Platform.GetRenderer(Find<CustomWebView>())).Control);

        /// <summary>
        /// DataFolder is kept, so a later host can reopen it.
        /// </summary>
        public void Dispose()
        {
            Server?.Dispose();
            _looper.Quit();
        }
    }
}
