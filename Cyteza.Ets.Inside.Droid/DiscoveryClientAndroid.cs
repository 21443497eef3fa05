/*
 * Finds discovery servers on the local network over UDP multicast. StartListening opens one
 * UdpClient per local IPv4 address, each bound to the discovery client port and joined to the
 * multicast group. It starts a receive loop per client that passes every datagram to
 * ProcessResponse, and sends the search request from that client. The client list is the state
 * shared with the cancel callback, so both touch it only under a lock on the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Cyteza.Ets.Inside.Discovery;

[assembly: Xamarin.Forms.Dependency(typeof(Cyteza.Ets.Inside.Droid.DiscoveryClientAndroid))]

namespace Cyteza.Ets.Inside.Droid
{
    public class DiscoveryClientAndroid : DiscoveryClientBase
    {
        private static readonly IPAddress DiscoveryMulticastAddress = IPAddress.Parse(MulticastAddress);
        private static readonly IPEndPoint ServerEndPoint = new IPEndPoint(DiscoveryMulticastAddress, DiscoveryServerPort);
        private readonly List<UdpClient> _clients;

        public DiscoveryClientAndroid()
        {
            _clients = new List<UdpClient>();
            // LocalIpAddresses resolves this name to find the local addresses to bind.
            Hostname = Dns.GetHostName();
        }

        protected override void StartListening()
        {
            base.StartListening();
            // Closing the clients on cancel makes any blocked Receive call throw, which ends the
            // receive loops. A cancel that comes while the requests are still going out waits for
            // them under the same lock.
            CancelToken.Register(() =>
            {
                lock (_clients)
                {
                    foreach (var client in _clients)
                        client.Close();
                    _clients.Clear();
                }
            });

            lock (_clients)
            {
                _clients.AddRange(LocalIpAddresses()
                    .Select(ipAddress => CreateAndInitializeUdpClient(ipAddress, RemoteDiscoveryTimeout)));

                foreach (var client in _clients)
                {
                    Task.Run(() =>
                    {
                        // Receive blocks for at most the receive timeout, so the loop wakes up
                        // regularly to recheck the token.
                        while (!CancelToken.IsCancellationRequested)
                            try
                            {
                                IPEndPoint remoteEp = new IPEndPoint(IPAddress.Any, 0);
                                var receivedData = client.Receive(ref remoteEp);
                                ProcessResponse(receivedData);
                            }
                            catch (SocketException se)
                            {
                                // A timeout only means nothing arrived in that window, so the loop
                                // goes around again; any other socket error leaves the loop
                                // through the task's exception.
                                if (se.SocketErrorCode == SocketError.TimedOut)
                                    continue;
                                throw;
                            }
                    }, CancelToken);

                    var searchRequest = GetSearchRequest();
                    // The request is sent three times, 50 ms apart, because UDP datagrams can be
                    // lost; with two local addresses, setup sleeps about 300 ms while holding the
                    // lock.
                    for (var i = 0; i < 3; i++)
                    {
                        client.Send(searchRequest, searchRequest.Length, ServerEndPoint);
                        Thread.Sleep(50);
                    }
                }
            }
        }

        private List<IPAddress> LocalIpAddresses()
        {
            // Only IPv4 addresses are kept; if none are found, no clients are created and no
            // request is sent.
            return Dns.GetHostAddresses(Hostname).Where(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToList();
        }

        private UdpClient CreateAndInitializeUdpClient(IPAddress localIp, TimeSpan timeout)
        {
            var udpClient = new UdpClient(new IPEndPoint(localIp, DiscoveryClientPort));
            try
            {
                // Joins the group on the address the socket is bound to, so each client listens on
                // its own interface; loopback lets datagrams sent from this host reach local
                // sockets.
                udpClient.JoinMulticastGroup(DiscoveryMulticastAddress, ((IPEndPoint)udpClient.Client.LocalEndPoint).Address);
                udpClient.Client.MulticastLoopback = true;
                // Converted to milliseconds, so 2 seconds becomes 2000; zero would make Receive
                // wait forever.
                udpClient.Client.ReceiveTimeout = (int)timeout.TotalMilliseconds;
            }
            catch
            {
                // A client that is not returned is never closed on cancel, so it frees its port here.
                udpClient.Close();
                throw;
            }

            return udpClient;
        }
    }
}
