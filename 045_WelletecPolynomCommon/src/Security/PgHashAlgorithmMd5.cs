/*
 * Computes the PgSqlMd5 hash as one MD5 pass over the UTF-8 password bytes combined with the salt
 * by ByteArrayHelper.SumByteArrays, giving 16 bytes; the iteration count is not used.
 */
using Welletec.Polynom.Common.Helpers;

namespace Welletec.Polynom.Common.Security
{
    internal class PgHashAlgorithmMd5 : PgHashAlgorithm
    {
        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            var plainTextWithSaltBytes = ByteArrayHelper.SumByteArrays(StringToByteArray(password), salt);

            using var hashAlgorithm = GetHashAlgorithm("MD5");
            return hashAlgorithm.ComputeHash(plainTextWithSaltBytes);
        }
    }
}
