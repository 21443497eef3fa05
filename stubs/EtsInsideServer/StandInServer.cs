// Stand-in for an ETS Inside server, which can't be had here; no part of the app. It answers
// discovery, serves a small page for the embedded browser and takes part in the key exchange.
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Cyteza.Ets.Inside.Discovery;
using Cyteza.Ets.Inside.LanroTro;
using Cyteza.Ets.Inside.LanroTro.Discovery;

namespace EtsInsideServer
{
    public sealed class StandInServer : IDisposable
    {
        private const string Page = @"<!DOCTYPE html>
<html><head><meta charset=""utf-8""><title>ETS Inside</title><script>
function runETS() { document.body.textContent = 'ETS Inside is running'; }
function onCertificateScanned(text) { document.body.textContent = 'Certificate: ' + text; }
</script></head><body>ETS Inside</body></html>
";

        private readonly byte[] _deviceInformation;
        private readonly TextWriter _log;
        private readonly UdpClient _discovery;
        private readonly HttpListener _http = new HttpListener();

        public StandInServer(string projectName, string version, IPAddress address, int port, TextWriter log)
        {
            _log = log;
            _deviceInformation = new Serialization<InsideDeviceInformation>().Serialize(new InsideDeviceInformation
            {
                DeviceName = Dns.GetHostName(),
                Version = version,
                IpAdress = address.ToString(),
                Port = port.ToString(),
                ProjectName = projectName
            });

            var group = IPAddress.Parse(DiscoveryClientBase.MulticastAddress);
            _discovery = new UdpClient(AddressFamily.InterNetwork);
            _discovery.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _discovery.Client.Bind(new IPEndPoint(group, DiscoveryClientBase.DiscoveryServerPort));
            _discovery.JoinMulticastGroup(group, address);

            _http.Prefixes.Add($"http://{address}:{port}/");
            _http.Start();

            Task.Run(AnswerDiscoveryAsync);
            Task.Run(ServeHttpAsync);
        }

        public void Dispose()
        {
            _discovery.Close();
            _http.Close();
        }

        private async Task AnswerDiscoveryAsync()
        {
            while (true)
            {
                UdpReceiveResult received;
                try
                {
                    received = await _discovery.ReceiveAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is SocketException)
                {
                    return;
                }

                InsideDeviceRequest request;
                try
                {
                    request = new Serialization<InsideDeviceRequest>().Deserialize(received.Buffer);
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (request.Message != "SEARCH")
                {
                    continue;
                }
                await _discovery.SendAsync(_deviceInformation, _deviceInformation.Length, received.RemoteEndPoint);
                _log.WriteLine($"discovery: answered {received.RemoteEndPoint}");
            }
        }

        private async Task ServeHttpAsync()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await _http.GetContextAsync();
                }
                catch (Exception e) when (e is ObjectDisposedException || e is HttpListenerException)
                {
                    return;
                }
                using (var response = context.Response)
                {
                    var request = context.Request;
                    byte[] body;
                    if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/")
                    {
                        response.ContentType = "text/html";
                        body = Encoding.UTF8.GetBytes(Page);
                    }
                    else if (request.HttpMethod == "POST" && request.Url.AbsolutePath == "/keyexchange")
                    {
                        var clientKey = new MemoryStream();
                        await request.InputStream.CopyToAsync(clientKey);
                        body = ExchangeKeys(clientKey.ToArray());
                        if (body == null)
                        {
                            response.StatusCode = 400;
                            body = Array.Empty<byte>();
                        }
                    }
                    else
                    {
                        response.StatusCode = 404;
                        body = Array.Empty<byte>();
                    }
                    await response.OutputStream.WriteAsync(body);
                }
            }
        }

        /// <summary>
        /// ECDH on P-256: takes the client's public point 0x04|X|Y and answers its own in the same
        /// form; the shared key is the secret hashed with SHA-256, as the client derives it.
        /// </summary>
        private byte[] ExchangeKeys(byte[] clientPoint)
        {
            if (clientPoint.Length != 65 || clientPoint[0] != 4)
            {
                return null;
            }
            using var server = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256);
            byte[] key;
            try
            {
                using var client = ECDiffieHellman.Create(new ECParameters
                {
                    Curve = ECCurve.NamedCurves.nistP256,
                    Q = new ECPoint { X = clientPoint[1..33], Y = clientPoint[33..65] }
                });
                key = server.DeriveKeyFromHash(client.PublicKey, HashAlgorithmName.SHA256);
            }
            catch (CryptographicException)
            {
                return null;
            }
            _log.WriteLine($"key exchange: shared key {Convert.ToHexString(SHA256.HashData(key))[..8]}");
            var point = server.ExportParameters(false).Q;
            return [4, .. point.X, .. point.Y];
        }
    }
}
