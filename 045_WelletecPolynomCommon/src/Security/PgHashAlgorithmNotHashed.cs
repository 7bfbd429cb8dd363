/*
 * Stores the password as its plain UTF-8 bytes, ignoring salt and iteration count, so "abc" gives
 * 3 bytes.
 */
namespace Welletec.Polynom.Common.Security
{
    internal class PgHashAlgorithmNotHashed : PgHashAlgorithm
    {
        public override byte[] ComputeHash(byte[] salt, string password, int iterationCount)
        {
            return StringToByteArray(password);
        }
    }
}
