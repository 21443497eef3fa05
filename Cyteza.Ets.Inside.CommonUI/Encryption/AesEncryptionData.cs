namespace Cyteza.Ets.Inside.CommonUI.Encryption
{
    /// <summary>
    /// Key material handed to the page: the shared AES key, the IV and the client's public key in Base64.
    /// </summary>
    public class AesEncryptionData
    {
        public byte[] Key { get; set; }

        public byte[] InitializationVector { get; set; }

        public string PublicKey { get; set; }
    }
}
