/*
 * Wraps the DotNetZip library (Ionic.Zip) to measure, extract and build zip archives, with
 * optional progress handlers. The static constructor registers the code-page encoding provider
 * before any member runs, so the library can use non-Unicode encodings for entry names. Every
 * overload without a handler or directory mapping passes null to a fuller overload, which does the
 * work. Handlers are attached only for one operation and removed in finally. Archive writing
 * always uses Zip64 and best compression, and splits the output into segments of the given size in
 * megabytes.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using Welletec.Polynom.Tools.Resources;
    using Ionic.Zip;
    using Ionic.Zlib;
    #region Usings

    #endregion

    /// <summary>
    /// Функции для работы с zip архивом.
    /// </summary>
    public static class ZipTools
    {
        #region Static members

        /// <summary>
        /// Ctor.
        /// </summary>
        static ZipTools() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); }
        #endregion

        #region GetArchivedFilesSize members

        /// <summary>
        /// Получить размер распакованных файлов.
        /// </summary>
        /// <param name="archiveFileName">Имя zip-архива.</param>
        /// <param name="pathToFolderTemplate">Путь к шаблону (для формового сообщения).</param>
        /// <returns>Размер распакованных файлов.</returns>
        public static long GetArchivedFilesSize(
            string archiveFileName,
            string pathToFolderTemplate)
        {
            if (string.IsNullOrEmpty(archiveFileName))
            {
                throw new ArgumentNullException(nameof(archiveFileName));
            }

            if (!File.Exists(archiveFileName))
            {
                // Only the message depends on the platform: Windows and other systems get
                // different texts, both formatted with the template folder path.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    throw new FileNotFoundException(
                        string.Format(ErrorStrings.TemplateDatabaseDataNotFoundWindows, pathToFolderTemplate));
                }

                throw new FileNotFoundException(
                    string.Format(ErrorStrings.TemplateDatabaseDataNotFoundLinux, pathToFolderTemplate));
            }

            using (var zip = Ionic.Zip.ZipFile.Read(archiveFileName))
            {
                // This sums the declared uncompressed sizes from the archive's directory without
                // extracting anything; directory entries add nothing.
                return zip.EntriesSorted.Sum(item => item.UncompressedSize);
            }
        }

        /// <summary>
        /// Получить размер распакованных файлов.
        /// </summary>
        /// <param name="archivePath">Имя zip-архива.</param>
        /// <param name="pathToFolderTemplate">Путь к шаблону (для формового сообщения).</param>
        /// <returns>Размер распакованных файлов.</returns>
        public static async Task<long> GetArchivedFilesSizeAsync(
            string archivePath,
            string pathToFolderTemplate)
        {
            // The synchronous reader runs on the thread pool, and its exceptions come out when the
            // task is awaited.
            return await Task.Run(() => ZipTools.GetArchivedFilesSize(archivePath, pathToFolderTemplate));
        }
        #endregion

        #region ExtractZipArchive members

        /// <summary>
        /// Извлечь zip-архив.
        /// </summary>
        /// <param name="archivePath">Путь к zip-архиву.</param>
        /// <param name="extractPath">Путь в который будет произведена распаковка.</param>
        /// <returns>Результат распаковки.</returns>
        public static List<string> ExtractZipArchive(
            string archivePath,
            string extractPath)
        {
            // Passing null means no progress handler is attached.
            return ZipTools.ExtractZipArchive(archivePath, extractPath, null);
        }

        /// <summary>
        /// Извлечь zip-архив.
        /// </summary>
        /// <param name="archivePath">Путь к zip-архиву.</param>
        /// <param name="extractPath">Путь в который будет произведена распаковка.</param>
        /// <param name="extractProgress">Прогресс распаковки.</param>
        /// <returns>Распакованный zip архив.</returns>
        public static List<string> ExtractZipArchive(
            string archivePath,
            string extractPath,
            EventHandler<ExtractProgressEventArgs> extractProgress)
        {
            if (string.IsNullOrEmpty(archivePath))
            {
                throw new ArgumentException(ErrorStrings.MissingArchiveFile);
            }

            // The target folder is created if needed. A null extractPath fails at CreateDirectory.
            if (!Directory.Exists(extractPath))
            {
                Directory.CreateDirectory(extractPath);
            }

            using (var zipFile = Ionic.Zip.ZipFile.Read(archivePath))
            {
                if (extractProgress != null)
                {
                    // The caller's handler is attached only for this archive and is removed in
                    // finally, even when extraction throws.
                    zipFile.ExtractProgress += extractProgress;
                }

                try
                {
                    // Files already in the target folder are replaced without prompting.
                    zipFile.ExtractAll(extractPath, ExtractExistingFileAction.OverwriteSilently);
                    // This returns the entry names as stored in the archive, relative to it, and
                    // not full paths on disk.
                    return zipFile.EntryFileNames.ToList();
                }
                finally
                {
                    if (extractProgress != null)
                    {
                        zipFile.ExtractProgress -= extractProgress;
                    }
                }
            }
        }
        #endregion

        #region CreateZipArchive members

        /// <summary>
        /// Создать zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к создаваемому архиву.</param>
        /// <param name="file">Файл, добавляемый в архив.</param>
        /// <param name="size">Размер создаваемого архива.</param>
        public static void CreateZipArchive(
            string archivePath,
            string file,
            int size)
        {
            // A single file is wrapped in an array, and no progress handler is used.
            ZipTools.CreateZipArchive(archivePath, new[] { file }, size, null);
        }

        /// <summary>
        /// Создать zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к создаваемому архиву.</param>
        /// <param name="file">Файл, добавляемый в архив.</param>
        /// <param name="size">Размер создаваемого архива.</param>
        /// <param name="extractProgress">Прогресс создания архива.</param>
        public static void CreateZipArchive(
            string archivePath,
            string file,
            int size,
            EventHandler<SaveProgressEventArgs> extractProgress)
        {
            ZipTools.CreateZipArchive(archivePath, new[] { file }, size, extractProgress);
        }

        /// <summary>
        /// Создать zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к создаваемому архиву.</param>
        /// <param name="files">Файлы, добавляемые в архив.</param>
        /// <param name="size">Размер создаваемого архива.</param>
        public static void CreateZipArchive(
            string archivePath,
            string[] files,
            int size)
        {
            ZipTools.CreateZipArchive(archivePath, files, size, null);
        }

        /// <summary>
        /// Создать zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к создаваемому архиву.</param>
        /// <param name="files">Файлы, добавляемые в архив.</param>
        /// <param name="size">Размер создаваемого архива.</param>
        /// <param name="extractProgress">Прогресс создания архива.</param>
        public static void CreateZipArchive(
            string archivePath,
            string[] files,
            int size,
            EventHandler<SaveProgressEventArgs> extractProgress)
        {
            if (string.IsNullOrEmpty(archivePath))
            {
                throw new ArgumentException(ErrorStrings.MissingArchiveFile);
            }

            // A null file list returns quietly without creating any archive.
            if (files == null)
            {
                return;
            }

            using (var zipFile = new Ionic.Zip.ZipFile())
            {
                // An empty directory path puts every file at the archive root, so the source
                // folder structure is lost.
                zipFile.AddFiles(files, "");
                zipFile.UseZip64WhenSaving = Zip64Option.Always;
                zipFile.CompressionLevel = CompressionLevel.BestCompression;
                // size is in megabytes. For example, 10 gives segments of 10,485,760 bytes. The
                // int product only fits up to 2047.
                zipFile.MaxOutputSegmentSize = size * 1024 * 1024;
                try
                {
                    if (extractProgress != null)
                    {
                        zipFile.SaveProgress += extractProgress;
                    }

                    List<Exception> zipErrors = new List<Exception>();
                    // Errors the library reports during Save are collected instead of being
                    // handled inside it.
                    zipFile.ZipError += (_, args) => zipErrors.Add(args.Exception);
                    zipFile.Save(archivePath);
                    if (zipErrors.Count > 0)
                    {
                        // After Save returns, the first collected error is rethrown, so the caller
                        // gets an exception for any entry that failed.
                        throw zipErrors.First();
                    }
                }
                finally
                {
                    if (extractProgress != null)
                    {
                        // The handler is removed even when Save or the rethrow fails.
                        zipFile.SaveProgress -= extractProgress;
                    }
                }
            }
        }

        /// <summary>
        /// Создать zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к создаваемому архиву.</param>
        /// <param name="files">Файлы, добавляемые в архив.</param>
        /// <param name="size">Размер создаваемого архива.</param>
        /// <param name="directoryPathInArchive">Директория в архиве.</param>
        /// <param name="extractProgress">Прогресс создания архива.</param>
        public static void CreateZipArchive(
            string archivePath,
            string[] files,
            int size,
            string directoryPathInArchive,
            EventHandler<SaveProgressEventArgs> extractProgress)
        {
            if (string.IsNullOrEmpty(archivePath))
            {
                throw new ArgumentException(ErrorStrings.MissingArchiveFile);
            }

            if (files == null)
            {
                return;
            }

            using (var zipFile = new Ionic.Zip.ZipFile())
            {
                foreach (var file in files)
                {
                    // The directory inside the archive is the file's folder with every occurrence
                    // of directoryPathInArchive removed. For example, "C:\proj\a\x.txt" with
                    // "C:\proj" is stored under "\a". The match is case-sensitive, and a null
                    // directoryPathInArchive makes Replace throw.
                    zipFile.AddFile(file, Path.GetDirectoryName(file)?.Replace(directoryPathInArchive, string.Empty));
                }

                zipFile.UseZip64WhenSaving = Zip64Option.Always;
                zipFile.CompressionLevel = CompressionLevel.BestCompression;
                zipFile.MaxOutputSegmentSize = size * 1024 * 1024;
                try
                {
                    if (extractProgress != null)
                    {
                        zipFile.SaveProgress += extractProgress;
                    }
                    List<Exception> zipErrors = new List<Exception>();
                    zipFile.ZipError += (_, args) => zipErrors.Add(args.Exception);
                    zipFile.Save(archivePath);
                    if (zipErrors.Count > 0)
                    {
                        // As in the other overload, the first error collected during Save is
                        // rethrown here.
                        throw zipErrors.First();
                    }
                }
                finally
                {
                    if (extractProgress != null)
                    {
                        zipFile.SaveProgress -= extractProgress;
                    }
                }
            }
        }
        #endregion

        #region ExtractToDirectoryAsync

        /// <summary>
        /// Извлечь zip архив.
        /// </summary>
        /// <param name="archivePath">Путь к zip архиву.</param>
        /// <param name="extractPath">Путь для извлечения zip архива.</param>
        /// <param name="extractProgress">Прогресс извлечения.</param>
        /// <returns>Задача извлечения.</returns>
        public static async Task<List<string>> ExtractToDirectoryAsync(string archivePath, string extractPath, EventHandler<ExtractProgressEventArgs> extractProgress = null)
        {
            // Extraction runs on a thread-pool thread, so progress callbacks arrive on that thread
            // and not on the caller's.
            return await Task.Run(() => ZipTools.ExtractZipArchive(archivePath, extractPath, extractProgress));
        }
        #endregion
    }
}
