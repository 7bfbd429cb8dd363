/*
 * Turns a string into a repeatable Guid: the MD5 of its UTF-8 bytes gives exactly the 16 bytes a
 * Guid needs, so equal strings give equal Guids.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Welletec.GARVANEX.DCTX.Collectors
{
    internal static class StringToGuid
    {
        public static Guid md5_Guid(this string value)
        {
            using (var provider = MD5.Create())
            {
                Encoding enc = Encoding.UTF8;
                return new Guid(provider.ComputeHash(enc.GetBytes(value)));
            };
        }
    }
}
