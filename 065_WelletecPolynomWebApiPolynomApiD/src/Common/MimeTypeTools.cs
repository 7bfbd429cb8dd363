using System.Text;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource
{
    /// <summary>
    /// Определение MIME-типа по содержимому.
    /// </summary>
    public static class MimeTypeTools
    {
        private static readonly (byte[] Signature, string MimeType)[] Signatures =
        {
            (new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, "image/png"),
            (new byte[] { 0xFF, 0xD8, 0xFF }, "image/jpeg"),
            (Encoding.ASCII.GetBytes("GIF8"), "image/gif"),
            (Encoding.ASCII.GetBytes("BM"), "image/bmp"),
            (new byte[] { 0x49, 0x49, 0x2A, 0x00 }, "image/tiff"),
            (new byte[] { 0x4D, 0x4D, 0x00, 0x2A }, "image/tiff"),
            (new byte[] { 0x00, 0x00, 0x01, 0x00 }, "image/x-icon"),
            (Encoding.ASCII.GetBytes("%PDF"), "application/pdf"),
            (new byte[] { 0x50, 0x4B, 0x03, 0x04 }, "application/zip"),
        };

        /// <summary>
        /// MIME-тип данных по их сигнатуре; неизвестные данные - "application/octet-stream".
        /// </summary>
        public static string GetMimeType(byte[] data)
        {
            if (data == null || data.Length == 0)
                return "application/octet-stream";

            foreach (var (signature, mimeType) in Signatures)
            {
                if (data.Length >= signature.Length && data.AsSpan(0, signature.Length).SequenceEqual(signature))
                    return mimeType;
            }

            if (data.Length >= 12 && Encoding.ASCII.GetString(data, 0, 4) == "RIFF" && Encoding.ASCII.GetString(data, 8, 4) == "WEBP")
                return "image/webp";

            var head = Encoding.UTF8.GetString(data, 0, Math.Min(data.Length, 512));
            return head.Contains("<svg", StringComparison.OrdinalIgnoreCase) ? "image/svg+xml" : "application/octet-stream";
        }
    }
}
