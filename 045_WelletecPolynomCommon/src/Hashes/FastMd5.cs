/*
 * Hashes a string's UTF-8 bytes, or a byte array, with MD5 and uses the 16-byte digest as a Guid.
 * Null or empty strings and null arrays give Guid.Empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.Polynom.Common.Hashes;

public static class FastMd5
{
    public static Guid CalculateToGuid(string s)
    {
        if (string.IsNullOrEmpty(s))
            return Guid.Empty;
        return CalculateToGuid(Encoding.UTF8.GetBytes(s));
    }

    public static Guid CalculateToGuid(byte[] bytes)
    {
        if (bytes == null)
            return Guid.Empty;
        using var md5 = MD5.Create();
        return new Guid(md5.ComputeHash(bytes));
    }
}
