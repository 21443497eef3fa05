/*
 * Declares switching to a page type, or to a layout type inside a detail host.
 */
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public interface IViewManager
    {
        void SetView<TView>() where TView : Page;
        void SetSubView<TView>(IDetailViewHost detailViewHost) where TView : Layout<View>;
    }
}
