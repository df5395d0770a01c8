using System.Security.Cryptography;
using System.Text;

public static class EncryptUtils
{
    private static readonly byte[] Key = SHA256.HashData(Encoding.UTF8.GetBytes("stage-image-key"));
    private static readonly byte[] IV = new byte[16];

    /// <summary>
    /// AES-256 in CBC mode with PKCS7 padding, under a fixed key and a zero IV.
    /// </summary>
    public static byte[] Encrypt(byte[] data)
    {
        using (var aes = Aes.Create())
        {
            aes.Key = Key;
            return aes.EncryptCbc(data, IV);
        }
    }
}
