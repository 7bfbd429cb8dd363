/*
 * XORs two Guids byte by byte into a new Guid, so the order doesn't matter and combining a Guid
 * with itself gives Guid.Empty.
 */
using System;

namespace Welletec.Polynom.Common.Extensions;

public static class GuidExtensions
{
    public static Guid Combine(this Guid guid, Guid otherGuid)
    {
        var bytes = new byte[16];
        var bytes1 = guid.ToByteArray();
        var bytes2 = otherGuid.ToByteArray();

        for (var i = 0; i < 16; ++i)
        {
            bytes[i] = (byte)(bytes1[i] ^ bytes2[i]);
        }

        return new Guid(bytes);
    }
}
