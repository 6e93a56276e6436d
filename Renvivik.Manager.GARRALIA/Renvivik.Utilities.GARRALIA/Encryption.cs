using System;
using System.Security.Cryptography;
using System.Text;

namespace Renvivik.Utilities.GARRALIA
{
    // AES-CBC with PKCS7; key, iv and cipher text are base64, the plain text UTF-8
    public class Encryption
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public string Decrypt(string cipherText)
        {
            using (var aes = Aes.Create())
            using (var decryptor = aes.CreateDecryptor(_key, _iv))
            {
                var cipherBytes = Convert.FromBase64String(cipherText);
                // A wrong key or iv usually fails the padding check and throws
                // CryptographicException.
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length));
            }
        }

        /// <summary>
        /// Key must decode to 16, 24 or 32 bytes and iv to 16, or CreateDecryptor throws.
        /// </summary>
        public Encryption(string key, string iv)
        {
            _key = Convert.FromBase64String(key);
            _iv = Convert.FromBase64String(iv);
        }
    }
}
