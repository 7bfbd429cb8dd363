using System.IO.Compression;

namespace Welletec.Polynom.Common.Compress
{
    /// <summary>
    /// Packs update package bodies (GZip). (Belongs to Welletec.Polynom.Common (045); kept here
    /// until that part holds it — this part is its only caller.)
    /// </summary>
    internal static class Compressor
    {
        public static byte[] Compress(byte[] data)
        {
            using var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionLevel.Fastest, true))
                gzip.Write(data, 0, data.Length);
            return output.ToArray();
        }

        public static byte[] Decompress(byte[] data)
        {
            using var input = new MemoryStream(data);
            using var gzip = new GZipStream(input, CompressionMode.Decompress);
            using var output = new MemoryStream();
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }
}
