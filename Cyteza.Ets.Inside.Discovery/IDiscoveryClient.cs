/*
 * The discovery contract: start a scan, observe results, supply the host name (write-only here),
 * and read both timeouts.
 */
namespace Cyteza.Ets.Inside.Discovery
{
    using System;
    using System.Collections.ObjectModel;

    public interface IDiscoveryClient
    {
        void ScanForDevices();

        ObservableCollection<SearchResponse> ResponseCollection { get; }

        string Hostname
        {
            set;
        }

        TimeSpan RemoteDiscoveryTimeout { get; }

        TimeSpan LoopbackDiscoveryTimeout { get; }
    }
}
