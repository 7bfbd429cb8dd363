/*
 * Loads an RSA public key and an RSA private key from PEM files named in AuthenticationConfig. It
 * exposes each key as a raw RSA object and as an RsaSecurityKey wrapper over the same instance.
 * Create is the only way to build one, and it loads the public key first, so a bad public path
 * fails before the private file is read. Every load failure surfaces as InvalidOperationException.
 */
using System;
using System.IO;
using System.Security.Cryptography;

using Welletec.Common.Web.Server.Configuration;

using Microsoft.IdentityModel.Tokens;

namespace Welletec.Common.Web.Server.Cryptography
{
    internal sealed class CryptographicKeysSource
    {
        /// <summary>
        /// Each wrapper is built over the same RSA instance that the matching raw property returns,
        /// so both views use one key.
        /// </summary>
        private CryptographicKeysSource(RSA publicKey, RSA privateKey)
        {
            PublicKey = publicKey;
            PrivateKey = privateKey;
            PublicSecurityKey = new RsaSecurityKey(publicKey);
            PrivateSecurityKey = new RsaSecurityKey(privateKey);
        }

        public RSA PublicKey { get; }

        public RSA PrivateKey { get; }

        public SecurityKey PublicSecurityKey { get; set; }


        public SecurityKey PrivateSecurityKey { get; set; }

        public static CryptographicKeysSource Create(AuthenticationConfig config)
        {
            var publicKey = LoadKey(config.PublicKeyPath);
            var privateKey = LoadKey(config.PrivateKeyPath);
            return new CryptographicKeysSource(publicKey, privateKey);
        }

        private static RSA LoadKey(string keyPath)
        {
            // A null or empty path is rejected before the file system is touched.
            if (string.IsNullOrEmpty(keyPath))
            {
                throw new InvalidOperationException("Путь до ключа шифрования не указан.");
            }

            if (!File.Exists(keyPath))
            {
                throw new InvalidOperationException("Файл с ключом шифрования не найден.");
            }

            // Read errors and PEM parse errors are both wrapped, and the original exception is
            // kept as the inner exception.
            try
            {
                var pemData = File.ReadAllText(keyPath);
                var key = RSA.Create();
                key.ImportFromPem(pemData);
                return key;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Не удалось прочитать ключ шифрования.", ex);
            }
        }
    }
}
