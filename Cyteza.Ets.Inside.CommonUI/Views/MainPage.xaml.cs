using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// The device selection dialog lies over the page.
        /// </summary>
        public MainPage(DeviceSelectionView deviceSelection)
        {
            InitializeComponent();
            Root.Children.Add(deviceSelection);
        }
    }
}
