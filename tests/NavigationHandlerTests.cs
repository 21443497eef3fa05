/*
 * Checks how NavigationHandler matches a URL's fragment against handlers registered with
 * RegisterUri, and which calls reach the handler.
 */
using System.Collections.Generic;
using Cyteza.Ets.Inside.CommonUI.Controls;
using Cyteza.Ets.Inside.CommonUI.Views.Browser;
using Xamarin.Forms;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    public class NavigationHandlerTests
    {
        [Fact]
        public void FragmentsRouteToTheirHandlers()
        {
            var handler = new NavigationHandler();
            var webView = new CustomWebView { Uri = "http://127.0.0.1:8081/#mailto" };
            var calls = new List<string>();
            handler.RegisterUri("#mailto", (uri, view, result) => calls.Add($"{uri} {result}"));

            // A registered fragment followed by a query is handled, and the handler gets the full
            // URL and Success.
            Assert.True(handler.OnNavigating("http://127.0.0.1:8081/#mailto?subject=Hi", webView));
            // An unregistered fragment is not handled.
            Assert.False(handler.OnNavigating("http://127.0.0.1:8081/#unknown", webView));
            // A URL equal to the web view's current Uri gives false, and no call is recorded.
            Assert.False(handler.OnNavigating("http://127.0.0.1:8081/#mailto", webView));
            // OnNavigated passes its result through and matches the fragment even on another path.
            handler.OnNavigated("http://127.0.0.1:8081/other#mailto", webView, WebNavigationResult.Failure);
            handler.UnRegisterUri("#mailto");
            // After UnRegisterUri the fragment is not handled.
            Assert.False(handler.OnNavigating("http://127.0.0.1:8081/#mailto?to=x", webView));

            Assert.Equal(new[]
            {
                "http://127.0.0.1:8081/#mailto?subject=Hi Success",
                "http://127.0.0.1:8081/other#mailto Failure"
            }, calls);
        }
    }
}
