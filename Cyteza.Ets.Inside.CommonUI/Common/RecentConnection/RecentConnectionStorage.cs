using System.Threading.Tasks;
using Cyteza.Ets.Inside.CommonUI.Storage;
using Newtonsoft.Json;

namespace Cyteza.Ets.Inside.CommonUI.Common.RecentConnection
{
    /// <summary>
    /// Keeps the data as JSON text in one file of the platform's IStorage; no file gives the default.
    /// </summary>
    public class RecentConnectionStorage : IRecentConnectionStorage
    {
        private const string FileName = "recentConnection.json";

        private readonly IStorage _storage;

        public RecentConnectionStorage(IStorage storage)
        {
            _storage = storage;
        }

        public async Task<T> LoadDataAsync<T>()
        {
            var text = await _storage.LoadFromFileAsync(FileName);
            return string.IsNullOrEmpty(text) ? default(T) : JsonConvert.DeserializeObject<T>(text);
        }

        public Task SaveDataAsync<T>(T data)
        {
            return _storage.SaveToFileAsync(FileName, JsonConvert.SerializeObject(data));
        }
    }
}
