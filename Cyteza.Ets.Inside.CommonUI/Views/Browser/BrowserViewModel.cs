/*
 * Drives the in-app browser for the most recent connection: InitializeAsync derives key material
 * from the server, registers fragment-keyed handlers on the navigation handler, then sets Uri to
 * the connection URL with a #bootstrap fragment. When that navigation finishes, the one-shot
 * bootstrap handler injects the key, IV and public id as script variables and starts the page's
 * runETS entry point. Other fragments open outside links or start the certificate scanner. A
 * heartbeat loop keeps checking the server, and a missing key, a failed load or a dead heartbeat
 * each send the user back to MainPage.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using Cyteza.Ets.Inside.Common.Platform;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.CommonUI.Encryption;
using Cyteza.Ets.Inside.CommonUI.HearthBeat;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Xamarin.Forms;
using Device = Xamarin.Forms.Device;
using Forms = Xamarin.Forms;
using Cyteza.Ets.Inside.Resource;
using AppResource = Cyteza.Ets.Inside.Resource.AppResource;
using Cyteza.Ets.Inside.CommonUI.Help;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Cyteza.Ets.Inside.CommonUI.Views.Scanner;
using System.Linq;

namespace Cyteza.Ets.Inside.CommonUI.Views.Browser
{
    public class BrowserViewModel : PageViewModelBase
    {
        private string _uri;

        private INavigationHandler _navigationHandler;

        #region Properties

        public IRecentConnectionService RecentConnectionService { get; }

        /// <summary>
        /// Delay between one successful heartbeat and the next check.
        /// </summary>
        private static readonly TimeSpan HeartBeatInterval = TimeSpan.FromSeconds(60);

        #endregion

        public BrowserViewModel(IComponentContext context) : base(context)
        {
            RecentConnectionService = context.Resolve<IRecentConnectionService>();

            NavigationHandler = context.Resolve<INavigationHandler>();
        }

        public INavigationHandler NavigationHandler
        {
            get => _navigationHandler;
            set
            {
                _navigationHandler = value;
                OnPropertyChanged(nameof(NavigationHandler));
            }
        }

        public string Uri
        {
            get => _uri;
            set
            {
                _uri = value;
                OnPropertyChanged(nameof(Uri));
            }
        }

        /// <summary>
        /// Full URL of the recent connection as text; it reads the service on each access rather
        /// than the Uri property, so it carries no #bootstrap fragment.
        /// </summary>
        public string LoadText => RecentConnectionService.RecentConnection.FullUrl.ToString();

        private bool _loaded;

        /// <summary>
        /// Set to true only by CheckNavigationSuccess after the bootstrap navigation succeeds; a
        /// failed load leaves it false.
        /// </summary>
        public bool Loaded
        {
            get => _loaded;
            set
            {
                _loaded = value;
                OnPropertyChanged(nameof(Loaded));
            }
        }

        /// <summary>
        /// Polls every 100 ms until the page has defined runETS, then calls it once, so the call
        /// works even if the page's scripts finish loading after this is evaluated.
        /// </summary>
        private const string JsBootstrapper = @"
function safeRunEts() {
    if (typeof runETS === 'function') {
        runETS();
    } else {
        setTimeout(function () {
            safeRunEts();
        }, 100);
    }
}
safeRunEts();
";
        /// <summary>
        /// Fragment that marks the first load; it is both the handler key and, without its '#', the
        /// fragment appended to the start URL.
        /// </summary>
        private const string BootstrapActionKey = "#bootstrap";

        private static void BootstrapApp(CustomWebView webview)
        {
            webview.Eval(JsBootstrapper);
        }

        /// <summary>
        /// Handlers must be registered before Uri is set, because setting Uri starts the navigation
        /// whose #bootstrap completion they handle.
        /// </summary>
        public async Task InitializeAsync()
        {
            Context.Resolve<IBrowserCacheController>().ClearCache();
            var connection = Context.Resolve<IRecentConnectionService>().RecentConnection;
            var keys = await Context.Resolve<IKeyService>().GetServerPublicKeyAndDeriveKeyMaterial(connection.FullUrl);
            // Without key material the page cannot be decrypted, so the user is alerted and
            // returned to MainPage before any handler is registered.
            if (keys == null)
            {
                await Context.Resolve<IAlertDisplay>().DisplayAlert(AppResource.Error, AppResource.Discovered_but_no_connection, AppResource.Ok);
                AbortWebView();
                return;
            }

            RegisterOnNavigated(keys);
            RegisterCallbacks();
            
            var uri = new UriBuilder(RecentConnectionService.RecentConnection.FullUrl);
            // UriBuilder adds the '#' marker itself, so the key is trimmed to avoid a doubled
            // marker.
            uri.Fragment = BootstrapActionKey.TrimStart(new char[]{ '#' });

            Uri = uri.Uri.ToString();

            // The heartbeat service is built for this connection by passing its URL as the typed
            // Uri constructor parameter.
            var heartbeatService = Context.Resolve<IHeartBeatService>(new TypedParameter(typeof(Uri), connection.FullUrl));
            // Periodic checks start only if the first check succeeds.
            if (await heartbeatService.CheckIsAliveAsync())
            {
                CheckStatusPeriodically(heartbeatService, AbortWebView);
            }
        }

        /// <summary>
        /// The timer callback returns false, so each timer fires once and a new one is armed only
        /// after an alive result; checks never overlap and a dead result ends the loop and runs
        /// onDead on the main thread.
        /// </summary>
        private void CheckStatusPeriodically(IHeartBeatService heartBeatService, Action onDead)
        {
            heartBeatService.CheckStatus(onAlive: () =>
            {
                Device.StartTimer(HeartBeatInterval, () =>
                {
                    CheckStatusPeriodically(heartBeatService, onDead);
                    return false;
                });
            },
            onDead: () =>
            {
                Device.BeginInvokeOnMainThread(onDead);
            });
        }

        private void AbortWebView()
        {
            RequestView<MainPage>();
        }

        private void RegisterCallbacks()
        {
            // The scanner gets a callback to show or hide the web view while it runs and
            // webview.Eval to push its result into the page; the scan is started on the UI thread.
            _navigationHandler.RegisterUri("#enter-certificate-scan", (uri, webview, success) =>
            {
                DependencyService.Get<IPlatformDispatcher>().RunOnUiThread(() =>
                {
                    var scanner = Context.Resolve<IScanner>();

                    scanner.Scan((visibility) =>
                        {
                            webview.IsVisible = visibility;
                        },
                        webview.Eval,
                        AppResource.Scanner_TopHint_Text,
                        AppResource.Scanner_BottomHint_Text);
                });
            });

            _navigationHandler.RegisterUri("#troubleshoot", OnTroubleshoot);
            _navigationHandler.RegisterUri("#troubleshoot-info", OnTroubleShootInfo);
            _navigationHandler.RegisterUri("#mailto", OnMailTo);
            _navigationHandler.RegisterUri("#externalFile", OpenExternally);
        }

        private void RegisterOnNavigated(AesEncryptionData keys)
        {
            // Removes itself on first use, so later navigations that reach this page do not inject
            // the keys or start the app again.
            _navigationHandler.RegisterUri(BootstrapActionKey, (uri, webview, success) =>
            {
                _navigationHandler.UnRegisterUri(BootstrapActionKey);
                if (!CheckNavigationSuccess(success))
                {
                    return;
                }

                SetKeys(keys, webview);

                BootstrapApp(webview);
            });
        }
        
        private void SetKeys(AesEncryptionData keys, CustomWebView webview)
        {
            // Byte arrays become JavaScript array literals, e.g. a key of bytes 1, 2, 3 gives "var
            // dynamicSecret=[1,2,3];".
            var sKeys = $"var dynamicSecret=[{ReadBytes(keys.Key)}];";
            var sIv = $"var dynamicIv=[{ReadBytes(keys.InitializationVector)}];";
            var sClientPublicId = $"var clientPublicId='{keys.PublicKey}';";
            webview.Eval(sKeys);
            webview.Eval(sIv);
            webview.Eval(sClientPublicId);
        }

        /// <summary>
        /// On failure the return to MainPage is posted to the UI thread and the caller stops before
        /// any script is injected.
        /// </summary>
        private bool CheckNavigationSuccess(WebNavigationResult success)
        {
            if (success == WebNavigationResult.Success)
            {
                Loaded = true;
                return true;
            }

            Context.Resolve<IPlatformDispatcher>().RunOnUiThread(RequestView<MainPage>);
            return false;
        }

        private void OnTroubleshoot(string url, CustomWebView webview, WebNavigationResult result)
        {
            // Keeps the scheme, host and port of the current page but swaps the fragment and path
            // for the fixed report endpoint.
            var uriBuilder = new UriBuilder(Uri);
            uriBuilder.Fragment = string.Empty;
            uriBuilder.Path = "WebServices/FileTransferService.svc/rest/troubleshooting/ets-inside_report";

            DependencyService.Get<IExternalLinkOpener>().OpenLink(uriBuilder.Uri.ToString());
        }

        private void OnTroubleShootInfo(string url, CustomWebView webview, WebNavigationResult result)
        {
            const string uri = "https://support.vendor.example";
            DependencyService.Get<IExternalLinkOpener>().OpenLink(uri);
        }

        private void OnMailTo(string url, CustomWebView webview, WebNavigationResult result)
        {
            var uri = new Uri(url);
            // The mail parameters are the text after the last '?' in the fragment, e.g.
            // "#mailto?subject=a" gives "mailto:?subject=a".
            var queryParameters = uri.Fragment.Split('?').DefaultIfEmpty(string.Empty).Last();
            var mailLink = "mailto:?" + queryParameters;
            DependencyService.Get<IExternalLinkOpener>().OpenLink(mailLink);
        }

        /// <summary>
        /// Joins the bytes as decimal numbers separated by commas, then drops the trailing comma:
        /// bytes 10 and 255 give "10,255".
        /// </summary>
        private string ReadBytes(byte[] bytes)
        {
            var builder = new StringBuilder();
            foreach (var e in bytes)
            {
                builder.Append(e);
                builder.Append(",");
            }
            builder.Remove(builder.Length - 1, 1);
            return builder.ToString();
        }
                
        private void OpenExternally(string url, CustomWebView webview, WebNavigationResult result)
        {
            var linkOpener = DependencyService.Get<IExternalLinkOpener>();
            // Everything from "#externalFile" on is taken, then the marker and "?uri=" are
            // removed, so "...#externalFile?uri=X" leaves X.
            var uri = url.Substring(url.IndexOf("#externalFile", StringComparison.Ordinal)).Replace("#externalFile", string.Empty);
            uri = uri.Replace("?uri=", string.Empty);
            // Only absolute http or https targets are opened; anything else is ignored.
            if (!IsWebLink(uri))
            {
                return;
            }
            linkOpener.OpenLink(uri);
        }

        private static bool IsWebLink(string link)
        {
            return System.Uri.TryCreate(link, UriKind.Absolute, out var target)
                && (target.Scheme == System.Uri.UriSchemeHttp || target.Scheme == System.Uri.UriSchemeHttps);
        }
    }
}
