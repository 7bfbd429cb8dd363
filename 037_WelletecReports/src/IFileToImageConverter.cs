/*
 * Converts a file into image bytes at a target size and resolution, either blocking or as a
 * cancellable task. CanConvert tests file names.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports
{
    internal interface IFileToImageConverter
    {
        bool CanConvert(string fileName);
        byte[] Convert(string fileName, Size targetSize, double bitmapResolution);
        Task<byte[]> ConvertAsync(string fileName, Size targetSize, double bitmapResolution, CancellationToken cancellationToken);
    }  
}
