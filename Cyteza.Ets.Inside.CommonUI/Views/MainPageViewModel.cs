/*
 * Backs the main page. It exposes the shared recent connection service for binding, opens the help
 * link through the platform's opener, and reconnects to the recent server.
 */
using System.Windows.Input;
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Help;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views
{
    public class MainPageViewModel : PageViewModelBase
    {
        public MainPageViewModel(IComponentContext context) : base(context)
        {
            RecentConnectionService = context.Resolve<IRecentConnectionService>();
            // The opener comes from Xamarin's DependencyService, not the Autofac container, so the
            // platform must register it there.
            OpenHelp = new Command(() => DependencyService.Get<IExternalLinkOpener>().OpenLink(HelpSettings.HelpUri));
            ConnectRecent = new Command(async () =>
            {
                // With no recent connection the command does nothing.
                if (RecentConnectionService.RecentConnection != null)
                {
                    await ConnectAsync(RecentConnectionService.RecentConnection);
                }
            });
        }

        public IRecentConnectionService RecentConnectionService { get; }

        public ICommand OpenHelp { get; }

        public ICommand ConnectRecent { get; }
    }
}
