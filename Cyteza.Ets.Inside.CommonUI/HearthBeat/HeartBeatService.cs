/*
 * Checks whether the server answers and runs a callback by the result. Any success status counts
 * as alive. Other statuses, network failures and timeouts count as dead.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.HearthBeat
{
    /// <summary>
    /// The server is alive while a GET of its address succeeds.
    /// </summary>
    public class HeartBeatService : IHeartBeatService
    {
        private readonly Uri _uri;

        public HeartBeatService(Uri uri)
        {
            _uri = uri;
        }

        public async Task<bool> CheckIsAliveAsync()
        {
            try
            {
                using (var httpClient = new HttpClient())
                using (var response = await httpClient.GetAsync(_uri))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                return false;
            }
        }

        public async Task CheckStatus(Action onAlive = null, Action onDead = null)
        {
            var callback = await CheckIsAliveAsync() ? onAlive : onDead;
            callback?.Invoke();
        }
    }
}
