/*
 * Accepts a file as an image only if it exists and begins with one of a fixed list of byte
 * signatures. It then returns either the file's raw bytes or the result of
 * ImageToGrayScaleConverter, depending on ImageOptions.UseBlackWhiteColor. The target size is not
 * used in either path.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports
{
    internal class ImageFileToImageConverter : IFileToImageConverter
    {
        /// <summary>
        /// Signature prefixes compared against the start of the file; their lengths range from 2 to
        /// 4 bytes.
        /// </summary>
        private static readonly byte[][] _ValidImageHeaders =
        {
            Encoding.ASCII.GetBytes("BM"),
            Encoding.ASCII.GetBytes("GIF"),
            [0x89, 0x50, 0x4E, 0x47],
            [0x49, 0x49, 0x2A, 0x00],
            [0x4D, 0x4D, 0x00, 0x2A],
            [0xFF, 0xD8, 0xFF, 0xE0],
            [0xFF, 0xD8, 0xFF, 0xE1],
            [0x00, 0x00, 0x01]
        };

        public bool CanConvert(string fileName)
        {
            return IsValidImageFormat(fileName);
        }

        public byte[] Convert(string fileName, Size targetSize, ImageOptions imageOptions)
        {
            return imageOptions.UseBlackWhiteColor
                ? ImageToGrayScaleConverter.ToGrayScale(fileName)
                : File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// Does the work synchronously and wraps the result in a completed task; the cancellation
        /// token is not consulted.
        /// </summary>
        public Task<byte[]> ConvertAsync(string fileName, Size targetSize, ImageOptions imageOptions, CancellationToken cancellationToken)
        {
            return Task.FromResult(
                imageOptions.UseBlackWhiteColor ?
                    ImageToGrayScaleConverter.ToGrayScale(fileName) :
                    File.ReadAllBytes(fileName));
        }

        private static bool IsValidImageFormat(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                // Reads up to 10 bytes, enough for the longest signature; positions not filled by
                // the read stay zero.
                var buffer = new byte[10];
                fs.Read(buffer, 0, buffer.Length);
                return _ValidImageHeaders.Any(pattern => pattern.SequenceEqual(buffer.Take(pattern.Length)));
            }
        }
    }
}
