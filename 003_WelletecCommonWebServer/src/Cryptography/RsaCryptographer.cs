/*
 * Encrypts text with the RSA public key and decrypts it with the private key, both taken from a
 * shared CryptographicKeysSource. Both directions use OAEP padding with SHA-512, and the
 * ciphertext is passed around as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.Common.Web.Server.Cryptography
{
    internal sealed class RsaCryptographer : ICryptographer
    {
        private readonly CryptographicKeysSource _KeysSource;

        public RsaCryptographer(CryptographicKeysSource keysSource)
        {
            _KeysSource = keysSource;
        }

        /// <summary>
        /// The UTF-8 bytes are encrypted as one RSA block, so OAEP-SHA512 caps them at key bytes
        /// minus 130: a 2048-bit key (256 bytes) allows at most 126 bytes. Longer input throws.
        /// </summary>
        public string Encrypt(string plainText)
        {
            var text = Encoding.UTF8.GetBytes(plainText);
            var encrypted = _KeysSource.PublicKey.Encrypt(text, RSAEncryptionPadding.OaepSHA512);
            return Convert.ToBase64String(encrypted);
        }

        /// <summary>
        /// Input that is not Base64 throws FormatException; ciphertext made with another key, or
        /// altered, fails to decrypt and throws.
        /// </summary>
        public string Decrypt(string cipherText)
        {
            var source = Convert.FromBase64String(cipherText);
            var decrypted = _KeysSource.PrivateKey.Decrypt(source, RSAEncryptionPadding.OaepSHA512);
            return Encoding.UTF8.GetString(decrypted);
        }
    }
}
