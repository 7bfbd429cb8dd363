/*
 * Shared base for the Pg algorithms, giving them one UTF-8 text-to-bytes helper.
 */
using System.Text;

namespace Welletec.Polynom.Common.Security
{
    internal abstract class PgHashAlgorithm : PasswordHashAlgorithm
    {
        protected static byte[] StringToByteArray(string value) => Encoding.UTF8.GetBytes(value);
    }
}
