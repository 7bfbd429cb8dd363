/*
 * Keeps copies of files in one temporary directory per manager and hands out a Guid for each.
 * Every public Add overload checks its input, then goes through the private Add, which names the
 * copy from the id and the source extension, runs a write action and records the id. The directory
 * is created only when StoragePath is first read, and Dispose deletes it with all copies. Public
 * methods other than Dispose throw ObjectDisposedException once the manager is disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Welletec.Reports
{
    /// <summary>
    /// Управляет временными файлами.
    /// </summary>
    internal class FilesManager : IDisposable
    {
        /// <summary>
        /// Shared manager, created on the first read of Instance.
        /// </summary>
        private static FilesManager _Instance;
        /// <summary>
        /// Keys are file ids; values are full paths of the copies inside the storage directory.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, string> _Files;
        /// <summary>
        /// Null until StoragePath is first read, unless restored from a data model.
        /// </summary>
        private string _StoragePath;
        private bool _IsDisposed;

        public FilesManager() 
        {
            _StoragePath = null;
            _Files = new ConcurrentDictionary<Guid, string>();
        }

        /// <summary>
        /// Restores the saved directory and id-to-path map as they are; no files are copied or
        /// checked, and a null data throws NullReferenceException.
        /// </summary>
        internal FilesManager(DataModels.FilesManager data)
        {
            _StoragePath = data.StoragePath;
            _Files = new ConcurrentDictionary<Guid, string>(data.Files);
        }

        /// <summary>
        /// Only the shared instance cleans up in its finalizer; for any other manager the directory
        /// stays unless Dispose is called.
        /// </summary>
        ~FilesManager()
        {
            if (this == _Instance)
            {
                Dispose(false);
            }
        }

        internal static FilesManager Instance => _Instance ??= new FilesManager();

        /// <summary>
        /// Reading this property creates the directory, so even ToDataModel on an empty manager
        /// leaves one on disk.
        /// </summary>
        internal string StoragePath => _StoragePath ??= CreateNewTemporaryDirectory();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Получает содержимое файла с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор файла.</param>
        /// <returns>Контент файла.</returns>
        public byte[] GetContent(Guid id)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // The file is read from disk on each call, so a copy deleted outside the manager makes
            // this throw.
            if (_Files.TryGetValue(id, out var fileName))
            {
                return File.ReadAllBytes(fileName);
            }

            // An unknown id gives an empty array, not null.
            return Array.Empty<byte>();
        }

        /// <summary>
        /// Возвращает полный путь к файлу с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор файла.</param>
        /// <returns>Полный путь к файлу.</returns>
        public string GetFilePath(Guid id)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (_Files.TryGetValue(id, out var result))
            {
                return result;
            }

            // An unknown id gives an empty string, not null.
            return string.Empty;
        }

        /// <summary>
        /// Добавляет файл в менеджер временных файлов.
        /// </summary>
        /// <param name="path">Полный путь к файлу.</param>
        /// <returns>Уникальный идентификатор файла.</returns>
        public Guid Add(string path)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // A whitespace-only path is reported as ArgumentNullException too.
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentNullException(nameof(path));
            }

            if (!File.Exists(path))
            {
                throw new FileNotFoundException(string.Format(Welletec.Resources.File_NotFound, path));
            }

            // The copy gets a fresh id and keeps the source extension.
            return Add(path, newFileName => File.Copy(path, newFileName, overwrite: true));
        }

        /// <summary>
        /// Добавляет файл в менеджер временных файлов.
        /// </summary>
        /// <param name="fileName">Полный путь к файлу.</param>
        /// <param name="content">Контент файла.</param>
        /// <returns>Уникальный идентификатор файла.</returns>
        public Guid Add(string fileName, byte[] content)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // Empty content is rejected the same way as null.
            if (content == null || content.Length == 0)
            {
                throw new ArgumentNullException(nameof(content));
            }

            return Add(fileName, newFileName => File.WriteAllBytes(newFileName, content));
        }

        /// <summary>
        /// Добавляет файл в менеджер временных файлов.
        /// </summary>
        /// <param name="entry">Архивированный файл.</param>
        /// <returns>Уникальный идентификатор файла.</returns>
        public Guid Add(ZipArchiveEntry entry)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (entry == null)
            {
                throw new ArgumentNullException(nameof(entry));
            }

            // The entry name must be a Guid with an extension, such as "{guid}.png"; otherwise
            // Guid.Parse throws FormatException. The parsed id is reused, so anything that stored
            // it still finds the file.
            var id = Guid.Parse(Path.GetFileNameWithoutExtension(entry.Name));
            Add(entry.Name, id, newFileName => entry.ExtractToFile(newFileName, overwrite: true));
            return id;
        }

        /// <summary>
        /// Only the extension of fileName is used; bytesCount is the buffer size for File.Create
        /// and CopyTo, not a limit, so the stream is copied from its current position to its end.
        /// </summary>
        public Guid Add(string fileName, Stream stream, int bytesCount)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            if (bytesCount <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(bytesCount));
            }

            return Add(fileName, newFileName =>
            {
                using var fs = File.Create(newFileName, bytesCount);
                stream.CopyTo(fs, bytesCount);
            });
        }

        /// <summary>
        /// Удаляет файл с указанным идентификатором.
        /// </summary>
        /// <param name="id">Идентификатор файла.</param>
        /// <returns>Возвращает true, если файл был успешно удалён, иначе - false.</returns>
        public bool Remove(Guid id)
        {
            if (_IsDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            // The entry leaves the map before the file is deleted, so if File.Delete throws the id
            // is already gone.
            if (!_Files.TryRemove(id, out var fileName))
            {
                return false;
            }

            File.Delete(fileName);
            return true;
        }

        /// <summary>
        /// Возвращает объект модели данных менеджера.
        /// </summary>
        /// <returns>Объект модели данных менеджера.</returns>
        internal DataModels.FilesManager ToDataModel()
        {
            var result = new DataModels.FilesManager() { StoragePath = StoragePath };

            foreach (var (key, value) in _Files)
            {
                result.Files.Add(key, value);
            }

            return result;
        }

        /// <summary>
        /// Копирует данные в указанный менеджер временных файлов.
        /// </summary>
        /// <param name="other">Объект менеджера, в который выполняется копирование.</param>
        internal void CopyTo(FilesManager other)
        {
            if (other == null)
            {
                throw new ArgumentNullException(nameof(other));
            }

            // Each copy keeps its id, so ids held by other objects stay valid in the other
            // manager; if the other manager already has an id, the file on disk is overwritten but
            // its map entry is kept.
            foreach (var file in _Files)
            {
                other.Add(file.Value, file.Key, addingAction: newFileName => File.Copy(file.Value, newFileName, overwrite: true));
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (_IsDisposed)
            {
                return;
            }

            // The whole directory goes at once, with every managed copy; the map itself is not
            // cleared.
            if (_StoragePath != null && Directory.Exists(_StoragePath))
            {
                Directory.Delete(_StoragePath, recursive: true);
            }

            _IsDisposed = true;
        }

        private static string CreateNewTemporaryDirectory()
        {
            // A new folder under the system temp path, such as <temp>/Vertical/Reports/<32 hex
            // digits>.
            var result = Path.Combine(Path.GetTempPath(), "Vertical", "Reports", Guid.NewGuid().ToString("N"));

            if (!Directory.Exists(result))
            {
                Directory.CreateDirectory(result);
            }

            return result;
        }

        private Guid Add(string fileName, Action<string> addingAction)
        {
            var id = Guid.NewGuid();
            Add(fileName, id, addingAction);
            return id;
        }

        /// <summary>
        /// Добавляет файл в менеджер временных файлов.
        /// </summary>
        /// <param name="fileName">Полный путь к файлу.</param>
        /// <param name="fileId">Уникальный идентификатор файла.</param>
        /// <param name="addingAction">Действие по добавлению файла в папку с временными файлами.</param>
        private void Add(string fileName, Guid fileId, Action<string> addingAction)
        {
            var ext = Path.GetExtension(fileName);
            // For id G and fileName "a.png" the copy is <StoragePath>/<G as 32 hex digits>.png.
            var newFileName = Path.Combine(StoragePath, $"{fileId:N}{ext}");

            try
            {
                addingAction(newFileName);
            }
            catch (Exception ex)
            {
                // Any write failure is wrapped, and the id is not recorded.
                throw new InvalidOperationException(Resources.FailedToSaveTemporaryFile, ex);
            }

            // TryAdd keeps an existing entry for the same id.
            _Files.TryAdd(fileId, newFileName);
        }
    }
}
