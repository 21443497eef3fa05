/*
 * Provides the shared parts of a device discovery client. It builds the serialized search request
 * and turns received bytes into a SearchResponse. It also merges each response into
 * ResponseCollection on the UI thread. ScanForDevices restarts a scan in three steps: it empties
 * the collection, cancels the current token, and creates a fresh token source, so CancelToken read
 * after a restart belongs to the new scan. One static lock guards every collection update across
 * all instances.
 */
namespace Cyteza.Ets.Inside.Discovery
{
    using System;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using System.Threading;

    using Cyteza.Ets.Inside.Common.Platform;
    using Cyteza.Ets.Inside.LanroTro;
    using Cyteza.Ets.Inside.LanroTro.Discovery;

    using Xamarin.Forms;

    // ReSharper disable once InconsistentNaming
    public abstract class DiscoveryClientBase : IDiscoveryClient
    {
        public const int DiscoveryServerPort = 45678;

        public const int DiscoveryClientPort = 45679;

        public static readonly string MulticastAddress = "224.0.23.12";

        /// <summary>
        /// Port used when a device reply carries no port text.
        /// </summary>
        private const int DefaultPort = 8081;

        public readonly string SearchCommand = "SEARCH";

        // ReSharper disable once InconsistentNaming
        private static readonly object Locker = new object();

        // ReSharper disable once InconsistentNaming
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// Reads the current source's token. After StartListening swaps in a new source, this
        /// returns the new scan's token, while a token read earlier stays tied to the old,
        /// cancelled scan.
        /// </summary>
        protected CancellationToken CancelToken => this._cancellationTokenSource.Token;

        public ObservableCollection<SearchResponse> ResponseCollection { get; }

        /// <summary>
        /// Merge uses this to tell this host's own replies, which have a matching DeviceName, from
        /// remote ones. Anyone can set it, but only subclasses can read it.
        /// </summary>
        public string Hostname { protected get; set; }

        public virtual void ScanForDevices()
        {
            this.ResponseCollection.Clear();
            // The old token must be cancelled before StartListening replaces the source, so work
            // from the previous scan sees cancellation and new work gets an uncancelled token.
            this.StopListening();
            this.StartListening();
        }

        public TimeSpan RemoteDiscoveryTimeout { get; set; } = TimeSpan.FromSeconds(3);

        public TimeSpan LoopbackDiscoveryTimeout { get; set; } = TimeSpan.FromMilliseconds(500);


        protected DiscoveryClientBase()
        {
            // Created here as well so that CancelToken and StopListening work before the first
            // scan.
            this._cancellationTokenSource = new CancellationTokenSource();
            this.ResponseCollection = new ObservableCollection<SearchResponse>();
        }

        protected virtual void StartListening()
        {
            this._cancellationTokenSource = new CancellationTokenSource();
        }

        protected virtual void StopListening()
        {
            // This only cancels; the source is neither disposed nor replaced until the next
            // StartListening.
            this._cancellationTokenSource.Cancel();
        }

        protected void Dispatch(Action asyncAction)
        {
            // The action goes to the platform dispatcher resolved through DependencyService, so it
            // runs on the UI thread rather than on the calling thread.
            DependencyService.Get<IPlatformDispatcher>().RunOnUiThread(asyncAction);
        }

        protected byte[] GetSearchRequest()
        {
            InsideDeviceRequest detailsRequest = new InsideDeviceRequest { Message = this.SearchCommand };

            try
            {
                // Returns null instead of throwing when serialization fails, so callers must check
                // for null before sending.
                return new Serialization<InsideDeviceRequest>().Serialize(detailsRequest);
            }
            catch (SerializationException)
            {
                return null;
            }
        }

        protected InsideDeviceInformation ParseDeviceInformation(byte[] receivedBytes)
        {
            try
            {
                // Bytes that raise InvalidOperationException yield null; any other exception
                // propagates to the caller.
                return new Serialization<InsideDeviceInformation>().Deserialize(receivedBytes);
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        protected void ProcessResponse(byte[] receivedBytes)
        {
            InsideDeviceInformation information = this.ParseDeviceInformation(receivedBytes);

            // Replies that cannot be parsed are dropped without touching the collection.
            if (information == null)
            {
                return;
            }
            // A null or empty Port text gives 8081; otherwise the text must be a number from 0 to
            // 65535 for Convert.ToUInt16. The MAC is always empty, so duplicate detection depends
            // on name, IP, port and project.
            SearchResponse resultItem = new SearchResponse
                                            {
                                                DeviceIpAdressString = information.IpAdress,
                                                Port = (ushort)(!string.IsNullOrEmpty(information.Port)
                                                           ? Convert.ToUInt16(information.Port)
                                                           : DefaultPort),
                                                DeviceName = information.DeviceName,
                                                DeviceMacAdressString = string.Empty,
                                                ProjectName = information.ProjectName
                                            };
            this.Dispatch(
                () =>
                {
                    // The static Locker serialises updates from every client instance. Contains
                    // uses SearchResponse.Equals, so an identical reply that arrives twice is
                    // added only once.
                    lock (Locker)
                    {
                        if (!this.ResponseCollection.Contains(resultItem))
                        {
                            this.ResponseCollection.Merge(this.Hostname, resultItem);
                        }
                    }
                });
        }
    }
}
