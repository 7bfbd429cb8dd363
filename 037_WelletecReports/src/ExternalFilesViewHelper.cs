using Welletec.Collections;
using Welletec.Extensions;
using SkiaSharp;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.Reports
{
    /// <summary>
    /// Класс для предоставления представления прочих объектов (прочие 2D объекты в виде растра, прочие 3D объекты в виде 2D проекций).
    /// </summary>
    public class ExternalFilesViewHelper
    {
        #region Private Fields

        private static ExternalFilesViewHelper? _Instance;

        /// <summary>
        /// Extensions are compared ignoring case and must include the leading dot, for example
        /// ".cdw".
        /// </summary>
        private static readonly string[] _KompasExtensions = { ".frw", ".cdw", ".m3d", ".a3d", ".t3d", ".spw", ".kdw" };

        // Сигнатура kompas файла ("KF") в начале файла (2 байта).
        private static readonly byte[] _KompasHeader = { 0x4B, 0x46 }; // { 75, 70 }

        // Сигнатура zip файла ("PK\x03\x04") в начале файла. Используется файлами OLE (файлы pdf, word...) и kompas (файлы u3d)
        // PK\x03\x04
        private static readonly byte[] _ZipFileHeader = { 0x50, 0x4B, 0x03, 0x04 }; // { 80, 75, 3, 4 }

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Экземпляр <see cref="ExternalFilesViewHelper"/>.
        /// </summary>
        public static ExternalFilesViewHelper Instance => _Instance ?? (_Instance = new ExternalFilesViewHelper());

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Проверяет, является ли расширение расширением файла kompas.
        /// </summary>
        /// <param name="ext">Расширение файла.</param>
        /// <returns>true - файл kompas; в противном случае - false.</returns>
        public static bool IsKompasFile(string? ext)
        {
            // Null or empty extensions give false instead of reaching the lookup.
            if (string.IsNullOrEmpty(ext))
            {
                return false;
            }

            return _KompasExtensions.Contains(ext, StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Проверяет по сигнатуре, являются ли данные файлом kompas.
        /// </summary>
        /// <param name="data">Данные файла.</param>
        /// <returns>true - данные в формате kompas; в противном случае - false.</returns>
        public static bool IsKompasFormat(byte[]? data)
        {
            // Fewer than 10 bytes counts as not a drawing, even though the signatures themselves
            // need only 2 or 4 bytes.
            if ((data == null) || (data.Length < 10))
            {
                return false;
            }

            var header = data.Take(10).ToArray();
            // A match on the zip signature also returns true, so any zip-based container, for
            // example a Word file, is reported as a drawing too.
            return _KompasHeader.SequenceEqual(header.Take(_KompasHeader.Length)) || _ZipFileHeader.SequenceEqual(header.Take(_ZipFileHeader.Length));
        }

        public byte[] GetExternalFileBitmap(string? fileName, Size targetSize)
        {
            // File.Exists returns false for null, so a null name ends up here as
            // FileNotFoundException rather than ArgumentNullException.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(string.Format(Welletec.Resources.File_NotFound, fileName));
            }

            try
            {
                // The file is decoded and then encoded again, so the bytes returned are in the
                // encoder's default format rather than the file's original bytes; targetSize is
                // not used.
                using (var image = SKImage.FromEncodedData(fileName))
                using (var data = image.Encode())
                {
                    return data.ToArray();
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the original exception rethrown, so callers still see
                // the failure.
                Logger.Current.Error("Не удалось получить растровое изображение из файла.", ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Возвращает битмап для кадра/детали.
        /// </summary>
        /// <param name="kompasFileName">Путь к файлу чертежа.</param>
        /// <param name="targetSize">Размер холста.</param>
        /// <param name="bitmapResolution">Разрешение битмапа.</param>
        /// <returns>Битмап для кадра.</returns>
        public byte[] GetKompasBitmap(string? kompasFileName, Size targetSize, double bitmapResolution)
        {
            // Null and empty names both raise ArgumentNullException here.
            if (string.IsNullOrEmpty(kompasFileName))
            {
                throw new ArgumentNullException(nameof(kompasFileName));
            }

            if (!File.Exists(kompasFileName))
            {
                throw new FileNotFoundException("File not found: " + kompasFileName);
            }

            // An existing file always gives an empty array, so callers must handle a zero-length
            // result.
            return Array.Empty<byte>();
        }

        #endregion Public Methods

        #region Private Methods

        private void TryDeleteDirectory(string path, bool logError = true)
        {
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                return;
            }

            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception)
            {
                // If the first delete fails, one retry runs in the background after five seconds;
                // the method returns without waiting for it, and a second failure is only logged
                // when logError is set.
                Task.Run(() =>
                {
                    Thread.Sleep(5000);

                    try
                    {
                        Directory.Delete(path, true);
                    }
                    catch (Exception e)
                    {
                        if (logError)
                        {
                            Logger.Current.Error($"Не удалось удалить директорию {path}.", e.Message);
                        }
                    }
                });
            }
        }

        #endregion Private Methods
    }
}
