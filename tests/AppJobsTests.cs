/*
 * Drives each user-facing job end to end through an AppHost. Results are checked either on the
 * Xamarin.Forms tree or in AppHost.Printed, which collects console output and the StandInServer
 * log. Each test builds a host with or without the server and works the UI through Run, WaitFor
 * and Find. OpenServer is the common path from a manual connection to a visible web view. Count
 * and every Printed assertion rely on each new host resetting Printed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Android.Widget;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.CommonUI.Help;
using Cyteza.Ets.Inside.CommonUI.Views;
using Cyteza.Ets.Inside.CommonUI.Views.Browser;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection;
using Cyteza.Ets.Inside.CommonUI.Views.Scanner;
using Cyteza.Ets.Inside.Discovery;
using Cyteza.Ets.Inside.Droid;
using Cyteza.Ets.Inside.LanroTro;
using Cyteza.Ets.Inside.LanroTro.Discovery;
using Cyteza.Ets.Inside.Resource;
using Xamarin.Forms;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    /// <summary>
    /// The app's jobs, each through the app as MainActivity starts it on the Android host stand-in.
    /// </summary>
    public class AppJobsTests
    {
        private const string ServerUrl = "http://127.0.0.1:18081/";

        /// <summary>
        /// Counts literal occurrences, not lines. Regex.Escape makes characters such as '(' match
        /// themselves, so after one key hand-over Count("eval var dynamicSecret=") is 1.
        /// </summary>
        private static int Count(string text) => Regex.Matches(AppHost.Printed, Regex.Escape(text)).Count;

        /// <summary>
        /// Finishes once the CustomWebView is visible, which the key, heart-beat, link and scan
        /// tests all build on.
        /// </summary>
        private static void OpenServer(AppHost app)
        {
            app.ConnectManually("127.0.0.1:" + AppHost.ServerPort);
            app.WaitFor(() => app.Find<CustomWebView>()?.IsVisible == true);
        }

        [Fact]
        public void StartShowsMainPageWithDiscoveryInAutoMode()
        {
            using (var app = new AppHost())
            {
                Assert.IsType<MainPage>(app.Page);
                // The discovery view appears after the page does, hence the wait before reading
                // the view model.
                app.WaitFor(() => app.Find<DiscoveryDeviceSelectionView>() != null);
                Assert.True(app.Run(() => ((DeviceSelectionViewModel)app.Find<DeviceSelectionView>().BindingContext).IsAutoMode));
            }
        }

        [Fact]
        public void DiscoveryListsServersSkipsUnreadableRepliesAndScansAgainOnRefresh()
        {
            using (var app = new AppHost(withServer: false))
            {
                // With no server, the first scan finds nothing and the empty hint is shown.
                app.WaitFor(() => app.Find<Label>(label => label.Text == AppResource.DeviceDiscovery_No_connections_found_Pull_to_refresh_Label)?.IsVisible == true);
                var list = app.Find<CustomListView>();

                // Port 0 lets the system choose the source port. Both packets go to
                // DiscoveryClientPort on loopback, where the client registered by AppHost listens.
                using (var fakeServer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
                {
                    var reply = new Serialization<InsideDeviceInformation>().Serialize(new InsideDeviceInformation { DeviceName = "other", IpAdress = "127.0.0.1", Port = "18082", ProjectName = "Other" });
                    // The 7-byte unreadable packet goes first, and the test expects the
                    // well-formed reply after it to be listed all the same.
                    fakeServer.Send(Encoding.UTF8.GetBytes("<broken"), 7, new IPEndPoint(IPAddress.Loopback, DiscoveryClientBase.DiscoveryClientPort));
                    fakeServer.Send(reply, reply.Length, new IPEndPoint(IPAddress.Loopback, DiscoveryClientBase.DiscoveryClientPort));
                }
                app.WaitFor(() => list.ItemsSource.Cast<SearchResponse>().Any(r => r.ProjectName == "Other"));
                // A printed row is two spaces, then the project, device name and address,
                // separated by " | ".
                Assert.Contains("  Other | other | 127.0.0.1", AppHost.Printed);

                // The server starts only now, so the first scan could not have seen it. After the
                // refresh the list holds only Project, which means Other has been dropped.
                app.StartServer();
                app.Run(() => list.RefreshCommand.Execute(null));
                app.WaitFor(() => list.ItemsSource.Cast<SearchResponse>().Select(r => r.ProjectName).SequenceEqual(new[] { "Project" }));
                Assert.False(app.Find<Label>(label => label.Text == AppResource.DeviceDiscovery_No_connections_found_Pull_to_refresh_Label).IsVisible);

                // A refresh while another scan is still sending its requests.
                var otherScan = System.Threading.Tasks.Task.Run(() => DependencyService.Get<IDiscoveryClient>().ScanForDevices());
                // The 50 ms pause lets the background scan begin sending before the UI refresh
                // starts a second scan. Both must end without an exception and still leave only
                // Project.
                System.Threading.Thread.Sleep(50);
                app.Run(() => list.RefreshCommand.Execute(null));
                app.WaitFor(() => otherScan.IsCompleted);
                Assert.Null(otherScan.Exception);
                app.WaitFor(() => list.ItemsSource.Cast<SearchResponse>().Select(r => r.ProjectName).SequenceEqual(new[] { "Project" }));

                // Selecting the single reply opens the browser page.
                app.Run(() => list.SelectedItem = list.ItemsSource.Cast<SearchResponse>().Single());
                app.WaitFor(() => app.Page is BrowserView);
            }
        }

        [Fact]
        public void ModeButtonsSwitchBetweenDiscoveryAndManualConnection()
        {
            using (var app = new AppHost(withServer: false))
            {
                app.WaitFor(() => app.Find<DiscoveryDeviceSelectionView>() != null);
                var selection = app.Find<DeviceSelectionView>();
                var auto = selection.FindByName<SegmentedButton>("AutoButton");
                var manual = selection.FindByName<SegmentedButton>("ManualButton");
                Assert.True(app.Run(() => auto.IsToggled && !manual.IsToggled));

                // The view swap has finished by the time the next posted check runs, so no WaitFor
                // is needed.
                app.Run(() => ((IButtonController)manual).SendClicked());
                Assert.True(app.Run(() => app.Find<ManualConnectionView>() != null && app.Find<DiscoveryDeviceSelectionView>() == null));
                Assert.True(app.Run(() => !auto.IsToggled && manual.IsToggled));

                app.Run(() => ((IButtonController)auto).SendClicked());
                Assert.True(app.Run(() => app.Find<DiscoveryDeviceSelectionView>() != null && auto.IsToggled && !manual.IsToggled));
            }
        }

        [Fact]
        public void ManualAddressConnectsAndAnEmptyOneConnectsNowhere()
        {
            using (var app = new AppHost())
            {
                // An address of spaces only leaves the app on MainPage.
                app.ConnectManually("  ");
                Assert.IsType<MainPage>(app.Page);

                app.ConnectManually("127.0.0.1:" + AppHost.ServerPort);
                // A real connection loads the server URL with the #bootstrap fragment.
                app.WaitFor(() => app.Find<CustomWebView>()?.Uri == ServerUrl + "#bootstrap");
            }
        }

        [Fact]
        public void RecentConnectionIsSavedAndSurvivesARestart()
        {
            string dataFolder;
            using (var app = new AppHost())
            {
                dataFolder = app.DataFolder;
                // Before any connection, the recent-connection label shows the empty hint, and
                // tapping it does not navigate.
                var recent = app.Find<Label>(label => label.Text == AppResource.RecentConnection_Empty_Hint);
                Assert.NotNull(recent);
                app.Run(() => recent.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null));
                Assert.IsType<MainPage>(app.Page);

                OpenServer(app);
            }
            // The saved file holds the address as FullUrl, with the http scheme and no trailing
            // slash.
            Assert.Contains("\"FullUrl\":\"http://127.0.0.1:" + AppHost.ServerPort + "\"", File.ReadAllText(Path.Combine(dataFolder, "recentConnection.json")));

            // A new host on the same folder acts as a restart: the label shows host:port, and
            // tapping it reconnects.
            using (var app = new AppHost(dataFolder))
            {
                var recent = app.Find<Label>(label => label.Text == "127.0.0.1:" + AppHost.ServerPort);
                app.WaitFor(() => recent.Text == "127.0.0.1:" + AppHost.ServerPort);
                app.Run(() => recent.GestureRecognizers.OfType<TapGestureRecognizer>().Single().Command.Execute(null));
                app.WaitFor(() => app.Page is BrowserView);
            }
        }

        [Fact]
        public void OpeningTheServerHandsTheKeysToThePageOnce()
        {
            using (var app = new AppHost())
            {
                OpenServer(app);
                // The tests wait for safeRunEts(); and then check that the key lines are in
                // Printed.
                app.WaitFor(() => AppHost.Printed.Contains("safeRunEts();"));
                var printed = AppHost.Printed;
                Assert.Contains("clear cache", printed);
                // Thirty-one numbers with commas and then one more make 32 secret bytes, and
                // likewise 16 IV bytes. Eighty-seven base64 characters plus one '=' encode 65
                // bytes.
                Assert.Matches(@"eval var dynamicSecret=\[(\d+,){31}\d+\];", printed);
                Assert.Matches(@"eval var dynamicIv=\[(\d+,){15}\d+\];", printed);
                Assert.Matches(@"eval var clientPublicId='[A-Za-z0-9+/]{87}=';", printed);
                // Reads the secret bytes back out of the printed eval and checks that the server
                // logged the same key, shown as the first 8 hex digits of its SHA-256.
                var secret = Regex.Match(printed, @"dynamicSecret=\[([\d,]+)\]").Groups[1].Value.Split(',').Select(byte.Parse).ToArray();
                Assert.Contains($"shared key {Convert.ToHexString(System.Security.Cryptography.SHA256.HashData(secret))[..8]}", printed);

                // Following #bootstrap again makes a second load, yet the keys and safeRunEts must
                // have been injected only once.
                app.Run(() => app.WebView.FollowLink(ServerUrl + "#bootstrap"));
                app.WaitFor(() => Count("loaded " + ServerUrl + "#bootstrap") == 2);
                Assert.Equal(1, Count("eval var dynamicSecret="));
                Assert.Equal(1, Count("function safeRunEts()"));
            }
        }

        [Fact]
        public void FailedKeyExchangeShowsTheAlertAndReturnsToMainPage()
        {
            using (var app = new AppHost(withServer: false))
            {
                app.ConnectManually("127.0.0.1:" + AppHost.ServerPort);
                // With no server the key exchange fails. The alert is printed with its title,
                // message and button, the app returns to MainPage, and no script is ever
                // evaluated.
                app.WaitFor(() => AppHost.Printed.Contains($"alert {AppResource.Error}: {AppResource.Discovered_but_no_connection} [{AppResource.Ok}]"));
                app.WaitFor(() => app.Page is MainPage);
                Assert.DoesNotContain("eval", AppHost.Printed);
            }
        }

        [Fact]
        public void HeartBeatReturnsToMainPageOnceTheServerStops()
        {
            using (var app = new AppHost())
            {
                OpenServer(app);
                app.Server.Dispose();
                // The wait is longer than the ten-second default because the return depends on the
                // heart beat noticing that the server has stopped.
                app.WaitFor(() => app.Page is MainPage, seconds: 75);
            }
        }

        [Fact]
        public void PageLinksOpenOnTheDevice()
        {
            using (var app = new AppHost())
            {
                OpenServer(app);
                var webView = app.WebView;
                app.Run(() =>
                {
                    webView.FollowLink(ServerUrl + "#troubleshoot");
                    webView.FollowLink(ServerUrl + "#troubleshoot-info");
                    webView.FollowLink(ServerUrl + "#mailto?subject=Report&body=Hi");
                    webView.FollowLink(ServerUrl + "#externalFile?uri=https://example.org/manual.pdf");
                    webView.FollowLink(ServerUrl + "#externalFile?uri=file:///etc/hosts");
                });
                // The lines are kept in printed order, so the assertion also checks that links
                // open in the order they were followed.
                var opened = AppHost.Printed.Split('\n').Where(line => line.StartsWith("open ")).ToArray();
                Assert.Equal(new[]
                {
                    "open " + ServerUrl + "WebServices/FileTransferService.svc/rest/troubleshooting/ets-inside_report",
                    "open https://support.vendor.example",
                    "open mailto:?subject=Report&body=Hi",
                    "open https://example.org/manual.pdf"
                }, opened);
            }
        }

        [Fact]
        public void CertificateScanHandsTheCodeToThePage()
        {
            using (var app = new AppHost())
            {
                OpenServer(app);
                var browser = app.Find<CustomWebView>();
                // Reaches the Android overlay through the scanner controller's private
                // _customOverlay field, so this string must match that field's name.
                Android.Views.View Overlay() => (Android.Views.View)DependencyService.Get<IScannerCustomOverlayController>().GetType()
                    .GetField("_customOverlay", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .GetValue(DependencyService.Get<IScannerCustomOverlayController>());

                app.Run(() => app.WebView.FollowLink(ServerUrl + "#enter-certificate-scan"));
                app.WaitFor(() => !browser.IsVisible);
                // An empty line acts as an unreadable code. The overlay shows its error and stays
                // until Stop is pressed, and then the browser returns.
                File.AppendAllText(app.CodesFile, "\n");
                app.WaitFor(() => Overlay().FindViewById<TextView>(Droid.Resource.Id.overlay_message).Text == "QR code could not be scanned");
                app.Run(() => Overlay().FindViewById<Android.Widget.Button>(Droid.Resource.Id.stop_scan_button).PerformClick());
                app.WaitFor(() => browser.IsVisible);

                app.Run(() => app.WebView.FollowLink(ServerUrl + "#enter-certificate-scan"));
                // A readable code reaches the page through ScanResultFunction with its quotes
                // escaped. The browser shows again, and the function is called once across both
                // scans.
                File.AppendAllText(app.CodesFile, "CERT \"1\"\n");
                app.WaitFor(() => AppHost.Printed.Contains($"eval {Scanner.ScanResultFunction}(\"CERT \\\"1\\\"\");"));
                Assert.True(app.Run(() => browser.IsVisible));
                Assert.Equal(1, Count($"eval {Scanner.ScanResultFunction}("));
            }
        }

        [Fact]
        public void HelpOpensTheHelpAddress()
        {
            using (var app = new AppHost(withServer: false))
            {
                // The page has one toolbar item, and activating it prints the help address.
                app.Run(() => ((IMenuItemController)app.Page.ToolbarItems.Single()).Activate());
                Assert.Contains("open " + HelpSettings.HelpUri + "\n", AppHost.Printed);
            }
        }
    }
}
