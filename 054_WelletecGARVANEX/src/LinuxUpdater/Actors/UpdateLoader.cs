/*
 * Fetches an agent update package when a TellLoadFile message arrives, and passes the local path
 * to the parent actor as TellMakeUpdate. The message decides the source: a file copied from a
 * Windows repository path, or an HTTP download from the monitor host's console port. Both routes
 * first look in the download directory for a file with the same name. The package is fetched again
 * only if that file is missing or its length differs from the announced FileSize, and the
 * directory is wiped before each fetch. A failed load sends nothing to the parent, so the update
 * ends with only a log entry.
 */
using Proto;
using Microsoft.Extensions.Logging;

using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.LinuxUpdater;
using Welletec.GARVANEX.LinuxUpdater.Static;

namespace Welletec.GARVANEX.LinuxUpdater.Actors
{
    public class UpdateLoader : IActor
    {
        public Task ReceiveAsync(IContext context)
        {
            switch (context.Message)
            {
                case Started:
                    break;
                // `.Result` waits for the loader synchronously, so the actor handles no other
                // message until the copy or download has finished.
                case TellLoadFile file:
                    var result = (false, string.Empty);
                    if (!file.IsWinRepository)
                        result = Task.Run(() => LoadFile(file)).Result;
                    else
                        {
                        result = Task.Run(() => LoadFileFromRepo(file)).Result;
                    }
                    // Only a successful load continues to the parent. On failure the loader has
                    // already logged the reason.
                    if(result.Item1)
                    {
                        context.Send(context.Parent, new TellMakeUpdate
                        {
                            DownloadFilePath = result.Item2
                        });
                    }
                    break;
                default:
                    // Unknown messages are logged and dropped.
                    Program.WriteLog($"(UpdateLoader) Неизвестный тип сообщения {context?.Message?.GetType()}: {context?.Message ?? "EMPTY"}", LogLevel.Information);
                    break;
            }

            return Task.CompletedTask;
        }

        //! получение обновления из репозитория Windows
        async Task<(bool,string)> LoadFileFromRepo(TellLoadFile file)
        {
            // Here FileName is a full source path. Only its last segment is kept, so the cache
            // check and the copy target sit directly in the download directory.
            var fileName = Path.GetFileName(file.FileName);

            //! Проверяем, наличие ранее загруженного файла
            Program.WriteLog("Проверяем, наличие ранее загруженного файла...", LogLevel.Information);

            var result = GetSizeLoadedFile(fileName);

            var isLoad = false;
            // Example: an announced FileSize of 1048576 and a cached file of 1048000 bytes differ,
            // so the file is copied again. An equal length reuses the cached file without reading
            // the source.
            if (!result.Item1 || result.Item3 != file.FileSize)
            {
                Program.WriteLog($"Файл необходимо загрузить.", LogLevel.Information);
                try
                {
            
                    //! очищаем папку - из за расхождения имен с репозиторием
                    ClearUploadDirectory();

                    //! Загрузка
                    var uploadFileName = Path.Combine(Program.DownloadedUpdatesPath, fileName);
                    Program.WriteLog($"Загружаем...", LogLevel.Information);
                    // Path and success are set only after the copy returns, so a copy that throws
                    // leaves success false.
                    File.Copy(file.FileName, uploadFileName, true);
                    result.Item2 = uploadFileName;
                    result.Item1 = true;
                    isLoad = true;
                }
                catch (Exception ex)
                {
                    result.Item1 = false;
                    Program.WriteLog($"Не удалось загрузить файл из репозитория: \n\t" + file.FileName + "\n\t" + ex.Message, LogLevel.Information);
                }
            }

            //! Логирование и результат
            if (result.Item1)
            {
                if (isLoad)
                    Program.WriteLog($"Успешно скачан {result.Item2}. Размер файла: {result.Item3}", LogLevel.Information);
                else
                    Program.WriteLog($"Файл был скачен ранее: {result.Item2}. Размер файла: {result.Item3}", LogLevel.Information);
            }
            else
            {
                Program.WriteLog($"Не удалось получить файл '{file.FileName}': '{result.Item4}'", LogLevel.Information);
            }

           // Only the flag and the path are returned. Size and error text serve logging alone.
           return (result.Item1,result.Item2); 
        }

        //! Получение с web сервера
        async Task<(bool, string)> LoadFile(TellLoadFile file)
        {
            var url = "http://" + Program.MonitorHost + ":" + Program.ConsolePort + "/api/download/download/" + file.FileName;

            Program.WriteLog($"Запрос файла по адресу " + url, LogLevel.Information);

            // The cache lookup uses FileName as it was sent, not a trimmed name.
            var result = GetSizeLoadedFile(file.FileName);

            var isLoad = false;
            if (!result.Item1 || result.Item3 != file.FileSize)
            {
                Program.WriteLog($"Файл необходимо загрузить.", LogLevel.Information);
                try
                {
                    // The wipe happens before the download, so a previously cached package is gone
                    // even if the download then fails.
                    ClearUploadDirectory();
                    Program.WriteLog($"Загружаем...", LogLevel.Information);
                    result = await CommonFunc.GetFileTo(url, Program.DownloadedUpdatesPath, "");
                    // Path.GetExtension gives ".altrpm", which ends with the enum name, so such a
                    // download is renamed to .rpm. For example, "agent.altrpm" becomes
                    // "agent.rpm".
                    if (Path.GetExtension(result.filePath).EndsWith(FileType.altrpm.ToString()))
                    {
                        result.filePath = RenameFileForAlt(result.filePath);
                    }
                    isLoad = true;
                }
                catch (Exception ex)
                {
                    // Any exception here, whether from the wipe, the download or the rename, stops
                    // the TellMakeUpdate step.
                    result.success = false;
                    Program.WriteLog($"Не удалось загрузить файл из консоли: \n\t" + file.FileName + "\n\t" + ex.Message, LogLevel.Information);
                }
            }

            if (result.success)
            {
                if (isLoad)
                    Program.WriteLog($"Успешно скачан {result.filePath}. Размер файла: {result.size}", LogLevel.Information);
                else
                    Program.WriteLog($"Файл был скачен ранее: {result.filePath}. Размер файла: {result.size}", LogLevel.Information);
            } else
            {
                Program.WriteLog($"Не удалось получить файл '{file.FileName}': '{result.strerror}'", LogLevel.Information);
            }

            return (result.success, result.filePath);
        }


        /// <summary>
        /// Очистка папки для скачивания
        /// </summary>
        void ClearUploadDirectory()
        {
            Program.WriteLog("Очищаем папку загрузки...", LogLevel.Information);

            // The whole directory is deleted recursively, including unrelated files. Create runs
            // in every case, so later copies always have an empty target.
            var upDir = new DirectoryInfo(Program.DownloadedUpdatesPath);
            if (upDir.Exists)
            {
                upDir.Delete(true);
            }
            upDir.Create();
        }

        /// <summary>
        /// Получение размера файла в директории для загрузки обновлений
        /// </summary>
        (bool success, string filePath, long size,string strerror) GetSizeLoadedFile(string fileName)
        {
            var uploadDir = new DirectoryInfo(Program.DownloadedUpdatesPath);
            Program.WriteLog("Директория для загрузки файла: " + uploadDir.FullName, LogLevel.Information);

            if (uploadDir.Exists)
            {
                // fileName acts as a search pattern, and the loop returns on the first match, so
                // at most one file is reported.
                var files = uploadDir.GetFiles(fileName);

                foreach (var file in files)
                {
                    return (true, file.FullName, file.Length,string.Empty);
                }
                Program.WriteLog("Директория пуста", LogLevel.Information);
            }


            // A missing directory and a missing file both give this failure tuple with size 0.
            return (false, string.Empty, 0,$"Error: 'Файл не найден.'");
        }

        /// <summary>
        /// Every ".altrpm" in the full path is replaced, directory names included. On a failed move
        /// the error is logged and an empty string is returned.
        /// </summary>
        string RenameFileForAlt(string filePath)
        {
            string newFilePath = filePath.Replace(".altrpm", ".rpm");

            try
            {
                Program.WriteLog("Переименовываем файл.", LogLevel.Information);
                File.Move(filePath, newFilePath);
                return newFilePath;
            }
            catch (Exception ex)
            {
                Program.WriteLog($"Не удалось переименовать файл: \n\r\t'{filePath}' -> \n\r\t'{newFilePath}'" +
                    $"\n\r\tError: {ex.Message}", LogLevel.Error);
            }

            return string.Empty;
        }
    }
}
