/*
 * A view model base that hosts a swappable detail layout. SetSubView asks the view manager to
 * resolve the layout, which assigns it to DetailView and so raises its change event.
 */
using Autofac;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public class DetailViewContainterViewModel : PageViewModelBase, IDetailViewHost
    {
        private Layout<View> _detailView;

        public DetailViewContainterViewModel(IComponentContext context) : base(context)
        {
        }

        public Layout<View> DetailView
        {
            get => _detailView;
            set
            {
                _detailView = value;
                OnPropertyChanged(nameof(DetailView));
            }
        }

        protected void SetSubView<TView>() where TView : Layout<View>
        {
            Context.Resolve<IViewManager>().SetSubView<TView>(this);
        }
    }
}
