/*
 * Swaps pages and detail layouts by resolving them from the container. SetView replaces the
 * application's whole page, and SetSubView hands a resolved layout to its host.
 */
using Autofac;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public class ViewManager : IViewManager
    {
        private readonly IComponentContext _context;

        public ViewManager(IComponentContext context)
        {
            _context = context;
        }

        public void SetView<TView>() where TView : Page
        {
            Application.Current.MainPage = _context.Resolve<TView>();
        }

        public void SetSubView<TView>(IDetailViewHost detailViewHost) where TView : Layout<View>
        {
            detailViewHost.DetailView = _context.Resolve<TView>();
        }
    }

    public static class ViewRegistration
    {
        /// <summary>
        /// A view resolved from the container gets its view model as BindingContext.
        /// </summary>
        public static void RegisterView<TView, TViewModel>(this ContainerBuilder builder)
            where TView : BindableObject
            where TViewModel : class
        {
            builder.RegisterType<TViewModel>();
            // Each resolve of the view also resolves its view model anew, as neither is registered
            // as a single instance.
            builder.RegisterType<TView>().OnActivated(e => e.Instance.BindingContext = e.Context.Resolve<TViewModel>());
        }
    }
}
