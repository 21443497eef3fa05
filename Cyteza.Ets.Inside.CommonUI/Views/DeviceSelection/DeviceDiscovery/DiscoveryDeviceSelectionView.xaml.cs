/*
 * Code-behind for a stack layout whose XAML markup is compiled at build time.
 */
using Cyteza.Ets.Inside.CommonUI.Markup_Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DiscoveryDeviceSelectionView : StackLayout
    {
        public DiscoveryDeviceSelectionView()
        {
            // Builds the XAML-declared children, which don't exist before this call.
            InitializeComponent();
        }
    }
}
