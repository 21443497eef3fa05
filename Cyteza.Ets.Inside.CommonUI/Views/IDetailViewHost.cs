/*
 * Exposes a settable layout slot that holds a host's detail content.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public interface IDetailViewHost
    {
        Layout<View> DetailView { get; set; }
    }
}
