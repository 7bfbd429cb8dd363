/*
 * Extension methods for a length-prefixed binary framing. Each value is written as a four-byte
 * Int32 count followed by that many bytes, with -1 marking null. Strings use UTF-8, and Guid and
 * ApiObjectIdentifier use their byte arrays. The readers mirror this through InnerSafeReadBytes,
 * which returns null instead of throwing when the prefix or payload is truncated or the count is
 * invalid.
 */
using System;
using System.IO;
using System.Text;

namespace Welletec.Polynom.Api.Clients.Remote
{
    public static class RemoteHelper
    {
        public static void SafeWriteBytes(this BinaryWriter binaryWriter, byte[] bytes)
        {
            if (bytes == null)
            {
                // The -1 marker keeps null apart from an empty array, which is written as count 0
                // with no bytes.
                binaryWriter.Write(-1);
                return;
            }

            binaryWriter.Write(bytes.Length);
            binaryWriter.Write(bytes);
        }

        public static void SafeWriteString(this BinaryWriter binaryWriter, string s)
        {
            // A null string is written as -1, while "" is written as count 0 and reads back as "".
            binaryWriter.SafeWriteBytes(s == null ? null : Encoding.UTF8.GetBytes(s));
        }

        public static void SafeWriteGuid(this BinaryWriter binaryWriter, Guid guid)
        {
            // A Guid is always 16 bytes, so its prefix is 16.
            binaryWriter.SafeWriteBytes(guid.ToByteArray());
        }

        public static void SafeWriteIdentifier(this BinaryWriter binaryWriter, ApiObjectIdentifier identifier)
        {
            binaryWriter.SafeWriteBytes(identifier.ToByteArray());
        }

        private static byte[] InnerSafeReadBytes(this BinaryReader binaryReader)
        {
            // ReadBytes returns fewer bytes at end of stream rather than throwing, hence the
            // length check.
            var intBytes = binaryReader.ReadBytes(4);

            if (intBytes.Length != 4)
            {
                return null;
            }

            var count = BitConverter.ToInt32(intBytes, 0);
            if (count == -1)
            {
                return null;
            }

            // Negative counts other than the null marker are rejected.
            if (count < 0)
            {
                return null;
            }

            var stream = binaryReader.BaseStream;
            if (stream.CanSeek)
            {
                // Rejects counts larger than the remaining data before allocating. For example,
                // stream length 100, position 10 and count 200 give null.
                if (count > stream.Length - stream.Position)
                {
                    return null;
                }

                var bytes = new byte[count];
                if (binaryReader.Read(bytes, 0, bytes.Length) != bytes.Length)
                {
                    return null;
                }

                return bytes;
            }

            // For non-seekable streams, reads in chunks of at most 4096 bytes, so memory grows
            // only with data actually received. For example, a count of 10000 reads 4096, 4096,
            // then 1808.
            using (var buffer = new MemoryStream())
            {
                var chunk = new byte[Math.Min(count, 4096)];
                var remaining = count;
                while (remaining > 0)
                {
                    var read = binaryReader.Read(chunk, 0, Math.Min(chunk.Length, remaining));
                    if (read <= 0)
                    {
                        // The stream ended before count bytes arrived.
                        return null;
                    }

                    buffer.Write(chunk, 0, read);
                    remaining -= read;
                }

                return buffer.ToArray();
            }
        }

        public static byte[] SafeReadBytes(this BinaryReader binaryReader)
        {
            return binaryReader.InnerSafeReadBytes();
        }

        public static string SafeReadString(this BinaryReader binaryReader)
        {
            var bytes = binaryReader.InnerSafeReadBytes();
            return bytes != null ? Encoding.UTF8.GetString(bytes) : null;
        }

        public static Guid SafeReadGuid(this BinaryReader binaryReader)
        {
            // The Guid constructor needs exactly 16 bytes, so a null or other-length payload makes
            // it throw.
            return new Guid(binaryReader.InnerSafeReadBytes());
        }

        public static ApiObjectIdentifier SafeReadIdentifier(this BinaryReader binaryReader)
        {
            return new ApiObjectIdentifier(binaryReader.InnerSafeReadBytes());
        }
    }
}
