/*
 * Traces Merge, called with this device's name and a reply, as the list moves from loopback
 * replies only to replies from the network.
 */
using System.Collections.Generic;
using System.Linq;
using Cyteza.Ets.Inside.Discovery;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    public class DiscoveryListExtensionTests
    {
        private static SearchResponse Reply(string name, string ip, ushort port = 8081) =>
            new SearchResponse { DeviceName = name, DeviceIpAdressString = ip, Port = port };

        [Fact]
        public void MergeOrdersLoopbackHostAndRemoteReplies()
        {
            var list = new List<SearchResponse>();
            string Order() => string.Join(" ", list.Select(r => $"{r.DeviceName}@{r.DeviceIpAdressString}:{r.Port}"));

            // While no remote reply exists, this device's loopback replies are kept, newest first.
            list.Merge("me", Reply("me", "127.0.0.1"));
            list.Merge("me", Reply("me", "127.0.0.1", 8082));
            Assert.Equal("me@127.0.0.1:8082 me@127.0.0.1:8081", Order());

            // The first remote reply drops every loopback entry.
            list.Merge("me", Reply("other", "192.0.2.7"));
            Assert.Equal("other@192.0.2.7:8081", Order());

            list.Merge("me", Reply("third", "192.0.2.8"));
            // This device's own remote reply goes to the front, and a later loopback reply changes
            // nothing.
            list.Merge("me", Reply("me", "192.0.2.5"));
            Assert.Equal("me@192.0.2.5:8081 other@192.0.2.7:8081 third@192.0.2.8:8081", Order());

            list.Merge("me", Reply("me", "127.0.0.1"));
            Assert.Equal("me@192.0.2.5:8081 other@192.0.2.7:8081 third@192.0.2.8:8081", Order());
        }
    }
}
