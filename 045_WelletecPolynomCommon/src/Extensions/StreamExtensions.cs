/*
 * Writes a whole byte array to a stream in one call.
 */
using System.IO;

namespace Welletec.Polynom.Common.Extensions;

public static class StreamExtensions
{
    public static void WriteBytes(this Stream stream, byte[] bytes)
    {
        stream.Write(bytes, 0, bytes.Length);
    }
}
