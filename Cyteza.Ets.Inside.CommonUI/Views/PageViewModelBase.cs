using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Cyteza.Ets.Inside.CommonUI.Views.Browser;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    /// <summary>
    /// Notifying base of the view models; Context is the container they resolve their services from.
    /// </summary>
    public abstract class PageViewModelBase : INotifyPropertyChanged
    {
        protected PageViewModelBase(IComponentContext context)
        {
            Context = context;
            SizeChanged = new Command(() => OnPropertyChanged(nameof(RowHeight)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected IComponentContext Context { get; }

        /// <summary>
        /// Height of the row above the page content; none, so the content fills the page.
        /// </summary>
        public GridLength RowHeight => new GridLength(0);

        public ICommand SizeChanged { get; }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void RequestView<TView>() where TView : Page
        {
            Context.Resolve<IViewManager>().SetView<TView>();
        }

        /// <summary>
        /// The one way to connect: the connection becomes the recent one, is saved, and the browser opens.
        /// </summary>
        protected async Task ConnectAsync(ConnectionInfo connection)
        {
            var recentConnectionService = Context.Resolve<IRecentConnectionService>();
            recentConnectionService.RecentConnection = connection;
            await recentConnectionService.SaveRecentConnectionAsync();
            RequestView<BrowserView>();
        }
    }
}
