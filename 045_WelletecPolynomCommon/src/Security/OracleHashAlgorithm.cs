/*
 * Computes the Oracle password hash as one SHA-1 pass over the UTF-8 password bytes combined with
 * the salt, giving 20 bytes; the iteration count is not used.
 */
using System.Text;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Security
{
    internal class OracleHashAlgorithm : PasswordHashAlgorithm
    {
        private const string HashAlgorithmName = "SHA1";

        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            var plainTextWithSaltBytes = ByteArrayHelper.SumByteArrays(StringToByteArray(password), salt);

            using var hashAlgorithm = GetHashAlgorithm(HashAlgorithmName);
            return hashAlgorithm.ComputeHash(plainTextWithSaltBytes);
        }

        /// <summary>
        /// UTF-8 here, unlike the UTF-16 of MsHashAlgorithm, so the same password and salt give a
        /// different SHA-1 result than MsHashAlgorithmSha1.
        /// </summary>
        private static byte[] StringToByteArray(string value) => Encoding.UTF8.GetBytes(value);
    }
}
