using System;
using System.Threading.Tasks;

namespace Cyteza.Ets.Inside.CommonUI.Encryption
{
    /// <summary>
    /// Two-step key exchange: the client generates its own key material, trades public keys with
    /// the server, then derives shared AES material.
    /// </summary>
    public interface IKeyService
    {
        /// <summary>
        ///     Generates the client key material, holding private key, IV and salt. Then send / get the server public key back
        ///     and derive the ssl shared material.
        /// </summary>
        /// <param name="uri">ETSInside project connection uri</param>
        /// <returns>Returns the encryption data.</returns>
        Task<AesEncryptionData> GetServerPublicKeyAndDeriveKeyMaterial(Uri uri);

        /// <summary>
        ///     Send the client public key to the server and get the server public key back for the workload flow
        /// </summary>
        /// <param name="uri">Server URL</param>
        /// <param name="clientPublicKey">Client's public key</param>
        /// <returns>Returns the servers public key</returns>
        Task<byte[]> GetPublicKeyFromServer(Uri uri, byte[] clientPublicKey);
    }
}
