/*
 * Computes an MD5 hash of a string's ASCII bytes and returns it as uppercase hex; non-ASCII
 * characters are encoded as '?' before hashing.
 */
using System.Security.Cryptography;
using System.Text;

namespace Welletec.GARVANEX.Common;

public class Hasher
{
    public static string CreateMD5(string input)
    {
        // Use input string to calculate MD5 hash
        using (MD5 md5 = MD5.Create())
        {
            byte[] inputBytes = Encoding.ASCII.GetBytes(input);
            byte[] hashBytes = md5.ComputeHash(inputBytes);

            return Convert.ToHexString(hashBytes);

        }
    }
}
