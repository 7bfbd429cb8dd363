/*
 * Writes the frame header at the start of an already-filled MemoryStream. The header is a
 * little-endian four-byte size counting every byte after itself, followed for client messages by
 * one operation byte. The header overwrites the first bytes, so the caller must reserve that
 * space, write the body, and call these methods last.
 */
using System.IO;

namespace Welletec.Polynom.Api.Clients.Remote
{
    public static class RemoteOperationExtensions
    {
        /// <summary>
        /// Writes the bytes explicitly, so the order is little-endian on any platform.
        /// </summary>
        private static void WriteLittleEndianIntToStream(Stream memoryStream, int value)
        {
            memoryStream.WriteByte((byte)(value & 0xFF));
            memoryStream.WriteByte((byte)((value >> 8) & 0xFF));
            memoryStream.WriteByte((byte)((value >> 16) & 0xFF));
            memoryStream.WriteByte((byte)((value >> 24) & 0xFF));
        }

        public static void WriteClientHeader(this MemoryStream memoryStream, RemoteOperation remoteOperation)
        {
            memoryStream.Seek(0, SeekOrigin.Begin);
            // Example: a 5-byte header plus a 10-byte body gives length 15, so the size written is
            // 11.
            WriteLittleEndianIntToStream(memoryStream, (int)memoryStream.Length - sizeof(int)); //messageSize
            memoryStream.WriteByte((byte)remoteOperation); //operation
        }

        public static void WriteServiceHeader(this MemoryStream memoryStream)
        {
            memoryStream.Seek(0, SeekOrigin.Begin);
            // Service answers carry only the size and no operation byte.
            WriteLittleEndianIntToStream(memoryStream, (int)memoryStream.Length - sizeof(int)); //answerSize
        }
    }
}
