/*
 * Runs KeyService and HeartBeatService against a StandInServer, first while it serves and then
 * after Dispose. It uses port 18091, apart from AppHost's 18081.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Cyteza.Ets.Inside.CommonUI.Encryption;
using Cyteza.Ets.Inside.CommonUI.HearthBeat;
using EtsInsideServer;
using Xunit;

namespace Cyteza.Ets.Inside.Tests
{
    public class ServerServicesTests
    {
        [Fact]
        public async Task KeyExchangeAndHeartBeatFollowTheServer()
        {
            var url = new Uri("http://127.0.0.1:18091/");
            var log = new StringWriter();
            var server = new StandInServer("Project", "1.0", IPAddress.Loopback, url.Port, TextWriter.Synchronized(log));
            var heartBeat = new HeartBeatService(url);
            var keyService = new KeyService();

            // The key exchange gives a 32-byte key, a 16-byte IV and a 65-byte public key. The
            // server log names the same key by the first 8 hex digits of its SHA-256.
            var keys = await keyService.GetServerPublicKeyAndDeriveKeyMaterial(url);
            Assert.Equal(32, keys.Key.Length);
            Assert.Equal(16, keys.InitializationVector.Length);
            Assert.Equal(65, Convert.FromBase64String(keys.PublicKey).Length);
            Assert.Contains($"shared key {Convert.ToHexString(SHA256.HashData(keys.Key))[..8]}", log.ToString());
            Assert.True(await heartBeat.CheckIsAliveAsync());
            var alive = false;
            // In each phase CheckStatus is expected to call only the matching callback, and the
            // other one fails the test.
            await heartBeat.CheckStatus(onAlive: () => alive = true, onDead: () => Assert.Fail("dead"));
            Assert.True(alive);

            // A path the server does not serve gives null rather than throwing.
            Assert.Null(await keyService.GetServerPublicKeyAndDeriveKeyMaterial(new Uri(url, "missing/")));

            server.Dispose();
            // Once the server is disposed, the heart beat reports dead and the key exchange gives
            // null.
            Assert.False(await heartBeat.CheckIsAliveAsync());
            var dead = false;
            await heartBeat.CheckStatus(onAlive: () => Assert.Fail("alive"), onDead: () => dead = true);
            Assert.True(dead);
            Assert.Null(await keyService.GetServerPublicKeyAndDeriveKeyMaterial(url));
        }
    }
}
