/*
 * Hashes a string's UTF-8 bytes, or a byte array, with SHA-512 and keeps digest bytes 16 through
 * 31 as a Guid. Null or empty strings and null arrays give Guid.Empty.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.Polynom.Common.Hashes;

public static class FastSha512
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
        using var sha512 = SHA512.Create();

        var hash = sha512.ComputeHash(bytes);
        var result = new byte[16];
        Array.Copy(hash, 16, result, 0, result.Length);
        return new Guid(result);
    }
}
