/*
 * Holds the last used connection in memory and persists it through the recent connection storage.
 * Assigning RecentConnection raises change events for both it and Description, so a bound label
 * shows either the server or the resource hint. Loading replaces the value with what storage
 * holds; saving writes the current value, null included.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using Cyteza.Ets.Inside.CommonUI.Common.RecentConnection;
using Cyteza.Ets.Inside.Resource;

namespace Cyteza.Ets.Inside.CommonUI.Storage
{
    /// <summary>
    /// Keeps the recent connection in IRecentConnectionStorage and tells when its description changes.
    /// </summary>
    public class RecentConnectionService : IRecentConnectionService, INotifyPropertyChanged
    {
        private readonly IRecentConnectionStorage _storage;

        private ConnectionInfo _recentConnection;

        public RecentConnectionService(IRecentConnectionStorage storage)
        {
            _storage = storage;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Description => RecentConnection?.Description ?? AppResource.RecentConnection_Empty_Hint;

        public ConnectionInfo RecentConnection
        {
            get => _recentConnection;
            set
            {
                _recentConnection = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(RecentConnection)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Description)));
            }
        }

        public async Task LoadRecentConnectionAsync()
        {
            // A missing or empty file loads as null, which also raises both change events.
            RecentConnection = await _storage.LoadDataAsync<ConnectionInfo>();
        }

        public Task SaveRecentConnectionAsync()
        {
            return _storage.SaveDataAsync(RecentConnection);
        }

        /// <summary>
        /// Clears memory only; the saved file keeps its value until the next save.
        /// </summary>
        public void ResetConnection()
        {
            RecentConnection = null;
        }
    }
}
