/*
 * Agrees an AES key with the server by elliptic-curve Diffie-Hellman. Each call makes a fresh
 * P-256 key pair and posts its public point to the server's key exchange address. The reply is
 * read as the server's point, and the shared secret hashed with SHA-256 becomes the key, paired
 * with a random 16-byte IV. Any failure, from HTTP to a malformed reply, yields null instead of an
 * exception.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.Encryption
{
    /// <summary>
    /// ECDH on P-256 with the server; public keys travel as the uncompressed point 0x04|X|Y.
    /// </summary>
    public class KeyService : IKeyService
    {
        private const string KeyExchangePath = "keyexchange";

        public async Task<AesEncryptionData> GetServerPublicKeyAndDeriveKeyMaterial(Uri uri)
        {
            try
            {
                using (var client = ECDiffieHellman.Create(ECCurve.NamedCurves.nistP256))
                {
                    var point = client.ExportParameters(false).Q;
                    // The leading 4 marks an uncompressed point, giving 1 + 32 + 32 = 65 bytes for
                    // P-256.
                    var clientPublicKey = new byte[] { 4 }.Concat(point.X).Concat(point.Y).ToArray();
                    var serverPublicKey = await GetPublicKeyFromServer(uri, clientPublicKey);
                    using (var server = ECDiffieHellman.Create(new ECParameters
                    {
                        Curve = ECCurve.NamedCurves.nistP256,
                        Q = new ECPoint { X = serverPublicKey.Skip(1).Take(32).ToArray(), Y = serverPublicKey.Skip(33).ToArray() }
                    }))
                    {
                        // 16 bytes is AES's block size.
                        var initializationVector = new byte[16];
                        using (var random = RandomNumberGenerator.Create())
                        {
                            random.GetBytes(initializationVector);
                        }
                        return new AesEncryptionData
                        {
                            Key = client.DeriveKeyFromHash(server.PublicKey, HashAlgorithmName.SHA256),
                            InitializationVector = initializationVector,
                            PublicKey = Convert.ToBase64String(clientPublicKey)
                        };
                    }
                }
            }
            catch (Exception)
            {
                // Whatever failed, there is no key; the caller checks for null.
                return null;
            }
        }

        public async Task<byte[]> GetPublicKeyFromServer(Uri uri, byte[] clientPublicKey)
        {
            using (var httpClient = new HttpClient())
            using (var response = await httpClient.PostAsync(new Uri(uri, KeyExchangePath), new ByteArrayContent(clientPublicKey)))
            {
                // A non-success status throws, so no body from an error reply is returned.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsByteArrayAsync();
            }
        }
    }
}
