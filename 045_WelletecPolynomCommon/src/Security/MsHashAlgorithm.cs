/*
 * Hashes a password for the MsSql types with one SHA pass over its UTF-16 bytes combined with the
 * salt by ByteArrayHelper.SumByteArrays. Subclasses only choose the algorithm name that
 * GetHashAlgorithm resolves, and the iteration count is not used.
 */
using System.Text;
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Security
{
    internal abstract class MsHashAlgorithm : PasswordHashAlgorithm
    {
        /// <summary>
        /// Must be a name GetHashAlgorithm accepts, otherwise ComputeHash throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        protected abstract string HashAlgorithmName { get; }
        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            var plainTextWithSaltBytes = ByteArrayHelper.SumByteArrays(StringToByteArray(password), salt);

            using var hashAlgorithm = GetHashAlgorithm(HashAlgorithmName);
            return hashAlgorithm.ComputeHash(plainTextWithSaltBytes);
        }

        /// <summary>
        /// Encoding.Unicode is UTF-16LE, two bytes per character, so "abc" gives 6 bytes; the
        /// Oracle and Pg algorithms use UTF-8, so even ASCII passwords feed different bytes there.
        /// </summary>
        private static byte[] StringToByteArray(string value) => Encoding.Unicode.GetBytes(value);
    }

    internal class MsHashAlgorithmSha1 : MsHashAlgorithm
    {
        /// <summary>
        /// Produces a 20-byte hash.
        /// </summary>
        protected override string HashAlgorithmName => "SHA1";
    }

    internal class MsHashAlgorithmSha512 : MsHashAlgorithm
    {
        /// <summary>
        /// Produces a 64-byte hash.
        /// </summary>
        protected override string HashAlgorithmName => "SHA512";
    }
}
