/*
 * Switches a detail area between a device discovery view and a manual connection view. Two
 * commands swap the sub view on demand, and the constructor starts loading recent connections,
 * then shows the discovery view. After each swap, change notifications for the two mode flags are
 * raised so bound buttons refresh.
 */
using Autofac;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.DeviceDiscovery;
using Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection.Manual_Connection;
using Xamarin.Forms;

namespace Cyteza.Ets.Inside.CommonUI.Views.DeviceSelection
{
    public class DeviceSelectionViewModel : DetailViewContainterViewModel
    {
        /// <summary>
        /// Resolved from the container on every access rather than cached.
        /// </summary>
        private IRecentConnectionService RecentConnectionService => Context.Resolve<IRecentConnectionService>();

        public DeviceSelectionViewModel(IComponentContext context) : base(context)
        {
            SetAutoMode = new Command(() =>
            {
                this.SetSubView<DiscoveryDeviceSelectionView>();
                UpdateButtonStates();
            });
            SetManualMode = new Command(() =>
            {
                this.SetSubView<ManualConnectionView>();
                UpdateButtonStates();
            });

            // This is necessary to display the recent connection list 
            LoadInitialPageAsync();
        }

        public Command SetAutoMode { get; }
        public Command SetManualMode { get; }

        /// <summary>
        /// Runs unawaited from the constructor, so until loading finishes DetailView may be null
        /// and both mode flags read false.
        /// </summary>
        private async void LoadInitialPageAsync()
        {
            await RecentConnectionService.LoadRecentConnectionAsync();

            this.SetSubView<DiscoveryDeviceSelectionView>();
            UpdateButtonStates();
        }


        /// <summary>
        /// Exact type comparison, so a subclass of either view counts as neither mode.
        /// </summary>
        public bool IsAutoMode => DetailView != null && DetailView.GetType() == typeof(DiscoveryDeviceSelectionView);
        public bool IsManualMode => DetailView != null && DetailView.GetType() == typeof(ManualConnectionView);

        /// <summary>
        /// The flags are computed, so nothing notifies for them unless this runs after each
        /// SetSubView.
        /// </summary>
        private void UpdateButtonStates()
        {
            OnPropertyChanged(() => IsAutoMode);
            OnPropertyChanged(() => IsManualMode);
        }
    }
}
