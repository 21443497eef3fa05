/*
 * Page code-behind that, each time the page appears, asks its bound view model to initialize
 * asynchronously.
 */
using Cyteza.Ets.Inside.CommonUI.Views.Loading_Screen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Cyteza.Ets.Inside.CommonUI.Behaviors;  

namespace Cyteza.Ets.Inside.CommonUI.Views.Browser
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BrowserView : ContentPage
    {
        public BrowserView()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // BindingContext must already be a BrowserViewModel; null or another type throws here.
            await ((BrowserViewModel)BindingContext).InitializeAsync();
        }
    }
}
