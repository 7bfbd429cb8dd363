/*
 * Derives a SCRAM-SHA-256 server key: PBKDF2-HMAC-SHA256 over the NFKC-normalized password, the
 * salt and the iteration count yields a 32-byte salted password, which then keys an HMAC-SHA256 of
 * the text "Server Key".
 */
using Microsoft.AspNetCore.Cryptography.KeyDerivation;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.Polynom.Common.Security
{
    internal class PgHashAlgorithmScramSha256 : PgHashAlgorithm
    {
        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            var saltedPasswordBytes = KeyDerivation.Pbkdf2(password.Normalize(NormalizationForm.FormKC), salt, KeyDerivationPrf.HMACSHA256, iterationCount, 32);
            return ComputeHmacHash(saltedPasswordBytes, "Server Key");
        }

        /// <summary>
        /// The data argument is the HMAC key and the key argument is the hashed message, so the
        /// result is HMAC(saltedPassword, "Server Key"), 32 bytes.
        /// </summary>
        private byte[] ComputeHmacHash(byte[] data, string key)
        {
            using var hmac = new HMACSHA256(data);

            return hmac.ComputeHash(StringToByteArray(key));
        }
    }
}
