/*
 * Two string hash extensions. Fnv1a runs the 64-bit FNV-1a loop over the UTF-8 bytes.
 * ComputePgHash takes the MD5 of the lower-cased text and returns its first eight bytes read as a
 * big-endian signed long.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.GARVANEX.Common.HashHash
{
    public static class HashGen
    {
        public static ulong Fnv1a(this string input)
        {
            // These are the standard 64-bit FNV-1a offset basis and prime; in an unchecked context
            // the product wraps modulo 2^64.
            ulong hash = 14695981039346656037UL;
            foreach (byte b in Encoding.UTF8.GetBytes(input))
            {
                hash ^= b;
                hash *= 1099511628211UL;
            }
            return hash;
        }

        public static long ComputePgHash(this string value)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lower-casing first makes inputs that differ only in letter case give the same
                // value.
                string lower = value.ToLowerInvariant();
                byte[] hashBytes = md5.ComputeHash(Encoding.UTF8.GetBytes(lower));
                byte[] first8 = new byte[8];
                Array.Copy(hashBytes, first8, 8);
                // Reversing on little-endian hosts makes ToInt64 read the bytes most-significant
                // first, so every host gets the same number.
                if (BitConverter.IsLittleEndian)
                {
                    Array.Reverse(first8);
                }
                return BitConverter.ToInt64(first8, 0);
            }
        }
    }
}
