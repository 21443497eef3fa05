/*
 * Code-behind for a Grid-based view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DeviceSelectionView : Grid
	{
		public DeviceSelectionView()
		{
			// Loads the paired XAML's elements into this grid before anything uses them.
			InitializeComponent ();
		}
	}
}
