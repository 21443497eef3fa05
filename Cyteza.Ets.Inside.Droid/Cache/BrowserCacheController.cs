/*
 * Clears the Android WebView cache by creating a throwaway WebView on the current activity;
 * passing true also removes disk files, and the view is disposed right after.
 */
using Android.Webkit;
using Cyteza.Ets.Inside.Common.Platform;
using Plugin.CurrentActivity;
using WebView = Android.Webkit.WebView;

namespace Cyteza.Ets.Inside.Droid.Cache
{
    public class BrowserCacheController : IBrowserCacheController
    {
        public void ClearCache()
        {
            using (var webView = new WebView(CrossCurrentActivity.Current.Activity))
            {
                webView.ClearCache(true);
            }
        }
    }
}
