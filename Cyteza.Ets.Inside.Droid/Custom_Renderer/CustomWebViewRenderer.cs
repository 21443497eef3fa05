/*
 * Android renderer for the custom web view. It creates one JavaScript-enabled native WebView,
 * reloads it when the element's Uri changes, and runs Eval scripts through EvaluateJavascript. A
 * nested WebViewClient forwards URL loads, finished pages and errors to the element's
 * NavigationHandler. When the renderer moves to a new element, the Eval subscription moves with
 * it.
 */
using System.ComponentModel;
using Android.Content;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.Droid.Custom_Renderer;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(CustomWebView), typeof(CustomWebViewRenderer))]

namespace Cyteza.Ets.Inside.Droid.Custom_Renderer
{
    /// <summary>
    /// Loads the element's Uri into an Android WebView, reports navigations to the element's
    /// NavigationHandler, which may take a link over, and evaluates the element's Eval scripts.
    /// </summary>
    public class CustomWebViewRenderer : ViewRenderer<CustomWebView, WebView>
    {
        public CustomWebViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<CustomWebView> e)
        {
            base.OnElementChanged(e);
            // Unhook the old element first so its Eval calls stop reaching this control.
            if (e.OldElement != null)
            {
                e.OldElement.EvalRequested -= OnEvalRequested;
            }
            if (e.NewElement == null)
            {
                return;
            }
            // The native view is created only once; a reused renderer keeps its WebView and
            // client.
            if (Control == null)
            {
                var webView = new WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.SetWebViewClient(new NavigationClient(this));
                SetNativeControl(webView);
            }
            e.NewElement.EvalRequested += OnEvalRequested;
            // Loads the new element's address right away.
            LoadUri();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == CustomWebView.UriProperty.PropertyName)
            {
                LoadUri();
            }
        }

        private void LoadUri()
        {
            // A null or empty Uri is skipped, so clearing the property leaves the current page.
            if (!string.IsNullOrEmpty(Element.Uri))
            {
                Control.LoadUrl(Element.Uri);
            }
        }

        private void OnEvalRequested(object sender, EvalRequested e)
        {
            Control.EvaluateJavascript(e.Script, new EvaluationCallback(e.Script));
        }

        private class NavigationClient : Android.Webkit.WebViewClient
        {
            private readonly CustomWebViewRenderer _renderer;

            public NavigationClient(CustomWebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            public override bool ShouldOverrideUrlLoading(WebView view, string url)
            {
                // Returning true cancels the WebView's own load; with no handler, or a false
                // answer, the WebView loads the URL itself.
                return _renderer.Element.NavigationHandler?.OnNavigating(url, _renderer.Element) ?? false;
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                // Every finished page is reported here as a success.
                _renderer.Element.NavigationHandler?.OnNavigated(url, _renderer.Element, WebNavigationResult.Success);
            }

            public override void OnReceivedError(WebView view, Android.Webkit.ClientError errorCode, string description, string failingUrl)
            {
                base.OnReceivedError(view, errorCode, description, failingUrl);
                // Errors report the failing address with a Failure result.
                _renderer.Element.NavigationHandler?.OnNavigated(failingUrl, _renderer.Element, WebNavigationResult.Failure);
            }
        }
    }
}
