/*
 * Checks the discovery wire format in both directions: the search request DiscoveryClientBase
 * builds and the device answer it parses, each read or written as XML through Serialization.
 * ProtocolProbe only opens the base class's protected members to the tests.
 */
using System.Text;
using Cyteza.Ets.Inside.Discovery;
using Cyteza.Ets.Inside.LanroTro;
using Cyteza.Ets.Inside.LanroTro.Discovery;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    public class DiscoveryProtocolTests
    {
        private class ProtocolProbe : DiscoveryClientBase
        {
            public byte[] SearchRequest() => GetSearchRequest();

            public InsideDeviceInformation Parse(byte[] bytes) => ParseDeviceInformation(bytes);
        }

        [Fact]
        public void SearchRequestAndDeviceAnswerRoundTripAsXml()
        {
            var probe = new ProtocolProbe();

            // The request is read back with the same serializer, so only its Message value is
            // pinned and not its exact bytes.
            var request = new Serialization<InsideDeviceRequest>().Deserialize(probe.SearchRequest());
            Assert.Equal("SEARCH", request.Message);

            var answer = new Serialization<InsideDeviceInformation>().Serialize(new InsideDeviceInformation
            {
                DeviceName = "host", Version = "1.0", IpAdress = "127.0.0.1", Port = "8081", ProjectName = "Project"
            });
            // All five fields survive a serialize-and-parse round trip unchanged.
            var parsed = probe.Parse(answer);
            Assert.Equal(("host", "1.0", "127.0.0.1", "8081", "Project"),
                (parsed.DeviceName, parsed.Version, parsed.IpAdress, parsed.Port, parsed.ProjectName));
        }

        [Fact]
        public void UnreadableAnswerGivesNull()
        {
            var probe = new ProtocolProbe();

            // Truncated XML and text that is not XML both give null rather than an exception.
            Assert.Null(probe.Parse(Encoding.UTF8.GetBytes("<InsideDeviceInformation><DeviceName>")));
            Assert.Null(probe.Parse(Encoding.UTF8.GetBytes("not xml at all")));
        }
    }
}
