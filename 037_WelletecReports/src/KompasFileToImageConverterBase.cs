using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports
{
    /// <summary>
    /// Базовый класс, конвертирующий файлы Компас в изображения
    /// </summary>
    abstract class KompasFileToImageConverterBase : IFileToImageConverter
    {
        /// <summary>
        /// Extensions include the leading dot, matching what Path.GetExtension returns; comparison
        /// is case-insensitive, so ".CDW" also matches.
        /// </summary>
        static readonly string[] _KompasExtensions = { ".frw", ".cdw", ".m3d", ".a3d", ".t3d", ".spw", ".kdw" };

        /// <summary>
        /// Выполняет конвертацию
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="targetSize">Размер представления изображения</param>
        /// <param name="bitmapResolution">Разрешение точечного рисунка (dpi)</param>
        /// <param name="cancellationToken">Токен отмены операции</param>
        public abstract Task<byte[]> ConvertAsync(string fileName, Size targetSize, double bitmapResolution, CancellationToken cancellationToken);

        /// <summary>
        /// Проверяет, может ли конвертер конвертировать данный файл
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <returns><see langword="true"/> - конвертация возможна</returns>
        public virtual bool CanConvert(string fileName) => IsKompasFile(fileName);

        /// <summary>
        /// Выполняет конвертацию
        /// </summary>
        /// <param name="fileName">Имя файла</param>
        /// <param name="targetSize">Размер представления изображения</param>
        /// <param name="bitmapResolution">Разрешение точечного рисунка (dpi)</param>
        public byte[] Convert(string fileName, Size targetSize, double bitmapResolution)
        {
#pragma warning disable VSTHRD002
            // Runs the async conversion on a thread-pool thread and blocks for the result, so a
            // captured synchronization context cannot deadlock the wait; cancellation is never
            // requested here.
            return Task.Run(() => ConvertAsync(fileName, targetSize, bitmapResolution, CancellationToken.None)).GetAwaiter().GetResult();
#pragma warning restore VSTHRD002
        }
        /// <summary>
        /// Относится ли файл к файлам Компас
        /// </summary>
        /// <param name="filePath">Имя файла</param>
        /// <returns><see langword="true"/> - файл относится к файлам Компас</returns>
        internal static bool IsKompasFile(string filePath)
        {
            // A path with no extension yields an empty string, and a null path yields null; both
            // are rejected by the check below.
            string ext = System.IO.Path.GetExtension(filePath);
            return !string.IsNullOrEmpty(ext) && _KompasExtensions.Contains(ext, StringComparer.InvariantCultureIgnoreCase);
        }
    }
}
