using Cyteza.Ets.Inside.CommonUI.Views.Browser;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Controls
{
    /// <summary>
    /// A web view that loads Uri and reports its navigations to NavigationHandler; scripts go
    /// through the inherited Eval.
    /// </summary>
    public class CustomWebView : WebView
    {
        public static readonly BindableProperty UriProperty =
            BindableProperty.Create(nameof(Uri), typeof(string), typeof(CustomWebView));

        public static readonly BindableProperty NavigationHandlerProperty =
            BindableProperty.Create(nameof(NavigationHandler), typeof(INavigationHandler), typeof(CustomWebView));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public INavigationHandler NavigationHandler
        {
            get => (INavigationHandler)GetValue(NavigationHandlerProperty);
            set => SetValue(NavigationHandlerProperty, value);
        }
    }
}
