/*
 * Password hash for the Cas algorithm type: PBKDF2 with HMAC-SHA256, 10000 iterations and a
 * 32-byte key, returned as the UTF-8 bytes of the key's Base64 text.
 */
using System.Text;
using Microsoft.AspNetCore.Cryptography.KeyDerivation;

namespace Welletec.Polynom.Common.Security
{
    internal class CasAlgorithm : PasswordHashAlgorithm
    {
        /// <summary>
        /// Fixed salt bytes that every hash from this class is derived with.
        /// </summary>
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("CAS_SALT_PLACEHOLDER");

        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            // 32 key bytes become 44 Base64 characters, so the returned array is always 44 bytes
            // long.
            var result =  StringToByteArray(System.Convert.ToBase64String( KeyDerivation.Pbkdf2(password,
                Salt,
                KeyDerivationPrf.HMACSHA256,
                10000,
                32)));
            return result;
        }

        private static byte[] StringToByteArray(string value) => Encoding.UTF8.GetBytes(value);
    }
}
