/*
 * Drives the discovery list. The constructor starts a scan at once. Each scan sets the refreshing
 * flag, starts discovery and waits the client's timeout before clearing it, while found servers
 * fill the client's collection. ShowHint is raised on every collection change and flag change, so
 * the empty hint appears only once a scan ends with no devices.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Cyteza.Ets.Inside.Discovery;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery
{
    /// <summary>
    /// Lists the servers that discovery finds; it scans when shown and on refresh, and a selected
    /// server becomes the connection.
    /// </summary>
    public class DiscoveryDeviceSelectionViewModel : PageViewModelBase
    {
        private readonly IDiscoveryClient _discoveryClient;

        private bool _isRefreshing;

        public DiscoveryDeviceSelectionViewModel(IComponentContext context) : base(context)
        {
            _discoveryClient = context.Resolve<IDiscoveryClient>();
            // InsideDevices is the client's collection itself, so only ShowHint needs a manual
            // notice.
            _discoveryClient.ResponseCollection.CollectionChanged += (sender, e) => OnPropertyChanged(nameof(ShowHint));
            RefreshCommand = new Command(async () => await ScanAsync());
            // Starts the first scan; the async lambda returns at its first await, so the
            // constructor doesn't wait out the timeout.
            RefreshCommand.Execute(null);
        }

        public ObservableCollection<SearchResponse> InsideDevices => _discoveryClient.ResponseCollection;

        public ICommand RefreshCommand { get; }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            private set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
                OnPropertyChanged(nameof(ShowHint));
            }
        }

        public bool ShowHint => !IsRefreshing && InsideDevices.Count == 0;

        public SearchResponse SelectedItem
        {
            // The getter always reports null, so no server stays marked as selected in the model.
            get => null;
            set
            {
                if (value == null)
                {
                    return;
                }
                var connection = new ConnectionInfo
                {
                    Name = value.EtsInsideServerName,
                    FullUrl = new UriBuilder(Uri.UriSchemeHttp, value.DeviceIpAdressString, value.Port).Uri
                };
                // A setter can't await, so the task is discarded and its outcome isn't observed
                // here.
                _ = ConnectAsync(connection);
            }
        }

        private async Task ScanAsync()
        {
            IsRefreshing = true;
            _discoveryClient.ScanForDevices();
            // Refreshing stays true for the full discovery timeout, even if replies arrive sooner.
            await Task.Delay(_discoveryClient.RemoteDiscoveryTimeout);
            IsRefreshing = false;
        }
    }
}
