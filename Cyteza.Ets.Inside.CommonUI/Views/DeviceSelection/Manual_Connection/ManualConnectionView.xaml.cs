/*
 * Code-behind of the manual connection layout; InitializeComponent loads its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManualConnectionView : StackLayout
    {
        public ManualConnectionView()
        {
            InitializeComponent();
        }
    }
}
