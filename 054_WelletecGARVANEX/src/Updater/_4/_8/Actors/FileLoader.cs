/*
 * Gets an update file into Program.DownloadedUpdatesPath and then asks the parent actor to install
 * it. A DownloadFile message goes to BeginWork, which takes one of two paths. With IsWinRepository
 * set, it copies from a file path. Otherwise it downloads from the monitor console over HTTP
 * through GetFileTo. Both paths first look for an earlier download with the same name and size and
 * reuse it. On success the parent gets InstallProgram with the local path. On failure the result
 * is only logged. The download folder is shared state: the repository path wipes it before
 * copying.
 */
using Welletec.GARVANEX.Updater._4._8.Actors.ActorMessages;
using Welletec.GARVANEX.Updater._4._8.Static;
using Welletec.GARVANEX.Updater_4_8;
using Akka.Actor;
using NLog;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.IO;
using Welletec.GARVANEX.Common;
using System.Text.Json;

namespace Welletec.GARVANEX.Updater._4._8.Actors
{

    public class FileLoader : ReceiveActor
    {
        private LogFactory _logFactory;
        private ILogger _logger;

        public FileLoader(LogFactory logFactory)
        {
            _logFactory = logFactory;
            _logger = LogManager.GetCurrentClassLogger();

            Receive<DownloadFile>(df => BeginWork(df));
        }

        #region Methods

        /// <summary>
        /// Copies a repository file into the download folder under its bare file name. A same-named
        /// file of the same length is reused without copying. The tuple reports whether a file is
        /// available and its local path.
        /// </summary>
        private async Task<(bool success, string pathToFile)> LoadFileFromRepo(DownloadFile file)
        {
            var fileName = Path.GetFileName(file.FileName);
            _logger?.Info("Проверяем, наличие ранее загруженного файла...");
            var (isFile, filePath, fileLen, errMsg) = GetSizeLoadedFile(fileName);
            var isLoad = false;
            // The file is copied again if it is missing or its length differs from FileSize. For
            // example, a cached length of 1000 against an expected 1200 forces a new copy.
            if (!isFile || fileLen != file.FileSize)
            {
                _logger?.Info("Файл необходимо загрузить.");
                try
                {
                    // The whole download folder is deleted and recreated before copying, so at
                    // most one repository file remains. Earlier downloads of other names are lost.
                    ClearUploadDirectory();

                    var filePat = Path.Combine(Program.DownloadedUpdatesPath, fileName);

                    _logger?.Info("Загружаем...");
                    // The third argument allows overwriting. If the copy fails, errMsg keeps the
                    // earlier not-found text from GetSizeLoadedFile.
                    File.Copy(file.FileName, filePat, true);
                    filePath = filePat;
                    fileLen = file.FileSize;
                    isFile = true;
                    isLoad = true;
                }

                catch (Exception e)
                {
                    isFile = false;
                    _logger?.Error("Не удалось загрузить файл из репозитория: \n\t" + file.FileName + "\n\t" + e.Message);
                }
            }
            if (isFile)
            {
                if (isLoad)
                {
                    _logger?.Info($"Успешно скачан {filePath}. Размер файла: {fileLen}");
                }
                else
                {
                    _logger?.Info($"Файл был скачен ранее: {filePath}. Размер файла: {fileLen}");
                }
            }
            else
            {
                _logger?.Info($"Не удалось получить файл '{file.FileName}': '{errMsg}'");
            }
            return (isFile, filePath);
        }

        /// <summary>
        /// Names starting with "stable" are relative paths. Their slashes and backslashes are
        /// turned into '§' so the whole path travels as one URL segment. For example,
        /// "stable/win/a.exe" becomes "stable§win§a.exe". Other names pass through unchanged.
        /// </summary>
        private static string ChengeFileName(string f)
        {
            if (f.StartsWith("stable"))
                f = f.Replace('\\', '§').Replace('/', '§');
            return f;
        }
        /// <summary>
        /// Takes the last '§'-separated part as the name to save locally. For example,
        /// "stable§win§a.exe" gives "a.exe", and a name without '§' is returned as is.
        /// </summary>
        private string GetLocalFileName(string fileName)
        {
            var fList = fileName.Split('§');
            if (fList.Length > 1)
                return fList[fList.Length - 1];
            return fileName;
        }

        /// <summary>
        /// Downloads a file from the monitor console at Program.MonitorHost:Program.ConsolePort. It
        /// reuses an existing file in the download folder when the name matches and the length
        /// equals FileSize. Otherwise it calls GetFileTo with the local name taken from
        /// GetLocalFileName.
        /// </summary>
        private async Task<(bool success, string pathToFile)> LoadFile(DownloadFile file)
        {
            // This overwrites the message's own FileName with the '§' form. Both the URL and the
            // cache lookup below use that form.
            file.FileName = ChengeFileName(file.FileName);
            var url = "http://" + Program.MonitorHost + ":" + Program.ConsolePort + "/api/download/download/" + file.FileName;
            _logger.Info("Запрос файла по адресу " + url);
            var (isFile, filePath, fileLen, errMsg) = GetSizeLoadedFile(file.FileName);
            var isLoad = false;
            if (!isFile || (fileLen != file.FileSize))
            {
                _logger.Info("Файл необходимо загрузить.");
                try
                {
                    _logger.Info("Загружаем...");
                    (isFile, filePath, fileLen, errMsg) = await GetFileTo(url, Program.DownloadedUpdatesPath, GetLocalFileName(file.FileName));
                    isLoad = true;
                }
                catch (Exception e)
                {
                    isFile = false;
                    _logger.Info("Не удалось загрузить файл из консоли: \n\t" + file.FileName + "\n\t" + e.Message);
                }
            }
            if (isFile)
            {
                if (isLoad)
                {
                    _logger.Info($"Успешно скачан {filePath}. Размер файла: {fileLen}");
                }
                else
                {
                    _logger.Info($"Файл был скачан ранее: {filePath}. Размер файла: {fileLen}");
                }
            }
            else
            {
                _logger.Info($"Не удалось получить файл '{file.FileName}': '{errMsg}'");
            }
            return (isFile, filePath);
        }

        /// <summary>
        /// Looks in the download folder for the first entry matching fileName, which GetFiles
        /// treats as a search pattern. It returns that entry's full path and length. A missing
        /// folder or no match gives false with a not-found message.
        /// </summary>
        private (bool Exists, string fileName, long lenght, string errMsg) GetSizeLoadedFile(string fileName)
        {
            var downDir = new DirectoryInfo(Program.DownloadedUpdatesPath);
            _logger.Info("Директория для загрузки файла: " + downDir.FullName);
            if (downDir.Exists)
            {
                var downFiles = downDir.GetFiles(fileName);
                foreach (FileInfo file in downFiles)
                {
                    return (true, file.FullName, file.Length, string.Empty);
                }
                _logger.Info("Директория пуста");
            }
            return (false, string.Empty, 0L, "Error: 'Файл не найден.'");
        }

        /// <summary>
        /// Deletes the folder recursively, if it exists, and then creates it, so afterwards it
        /// always exists and is empty.
        /// </summary>
        private void ClearUploadDirectory()
        {
            _logger.Info("Очищаем папку загрузки...");
            DirectoryInfo downDir = new DirectoryInfo(Program.DownloadedUpdatesPath);
            if (downDir.Exists)
            {
                downDir.Delete(true);
            }
            downDir.Create();
        }

        /// <summary>
        /// Получение файла по адресу url с сохранением в папку targetFolder  под новым именем, если задано
        /// </summary>
        /// <param name="url">Адрес файла</param>
        /// <param name="targetFolder">Папка для сохранения файла</param>
        /// <param name="fileName">Имя сохраняемого файла, если пусто, будет браться из url</param>
        /// <returns></returns>
        public async static Task<(bool success, string pathFile, long fileLen, string errMsg)> GetFileTo(string url, string targetFolder, string fileName = "")
        {
            // success stays false unless a 200 response was received and the target file exists
            // afterwards.
            bool success = false;
            string errMsg = "";
            long fLen = 0;

            // If no name is given, the last segment of the URL becomes the file name.
            if (String.IsNullOrEmpty(fileName))
                fileName = Path.GetFileName(url);
            if (String.IsNullOrEmpty(targetFolder))
                return (false, "", 0, "Не задан путь сохранения");
            if (!Directory.Exists(targetFolder))
                return (false, "", 0, "Не найден путь " + targetFolder);
            var targetPath = Path.Combine(targetFolder, fileName);
            // An existing target is deleted if possible. Any failure to delete is ignored and then
            // detected by checking again.
            if (File.Exists(targetPath))
            {
                try
                {
                    File.Delete(targetPath);
                }
                catch
                {
                    // ignored
                }
                // If the file is still there, a numbered prefix is added until a free name is
                // found: "try000_a.exe", then "try001_a.exe", and so on.
                if (File.Exists(targetPath))
                { // удалить не получилось
                    var i = 0;
                    do
                    {
                        targetPath = Path.Combine(targetFolder, "try" + String.Format("{0:000}", i++) + "_" + fileName);
                    } while (File.Exists(targetPath));
                }
            }


            try
            {

                // Each call creates its own client with a 120-second timeout. That bounds how long
                // the blocking callers in BeginWork can wait.
                using (HttpClient Http = new HttpClient { Timeout = TimeSpan.FromSeconds(120) })
                {

                    using (var response = await Http.GetAsync(url))
                    {
                        // Only status 200 counts as a download. Every other status is turned into
                        // an error message below.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            using (var content = await response.Content.ReadAsStreamAsync())
                            {
                                // CreateNewMode fails if the file appeared after the name check,
                                // and that exception is returned by the outer catch.
                                using (var fileStream = new FileStream(targetPath, FileMode.CreateNew))
                                {
                                    try
                                    {
                                        if (fileStream.CanWrite)
                                            await content.CopyToAsync(fileStream);

                                    }
                                    catch (Exception e)
                                    {
                                        errMsg = e.Message;
                                    }
                                }
                                // An error during the copy is kept in errMsg, but whether a file
                                // exists on disk decides success here. The length reported is the
                                // size on disk.
                                if (File.Exists(targetPath))
                                {
                                    success = true;
                                    fLen = new FileInfo(targetPath).Length;
                                }
                                else
                                {
                                    errMsg = "Не удается сохранить поток в " + targetPath + ": " + errMsg;
                                }
                            }

                        }
                        else
                        {
                            var errorContent = "";
                            try
                            {
                                errorContent = await response.Content.ReadAsStringAsync();
                                // The error body is cut to its first 500 characters so the message
                                // stays short.
                                if (errorContent.Length > 500)
                                    errorContent = errorContent.Substring(0, 500);
                            }
                            catch { }
                            errMsg = $"Обращение по адресу {url} вернуло {response.StatusCode} {errorContent ?? ""}";

                        }
                    }

                }
            }
            catch (System.Exception e)
            {
                // Any failure in the request, in reading the stream or in creating the file
                // returns false together with the chosen path.
                return (false, targetPath, 0, "Error: " + e.Message);
            }

            // The path is returned only on success and is empty otherwise.
            return (success, success ? targetPath : "", fLen, errMsg);
        }

        #endregion

        #region Messages Bind

        /// <summary>
        /// The actor's thread is blocked until the load finishes, so one DownloadFile is handled at
        /// a time. A failed load sends nothing to the parent.
        /// </summary>
        private void BeginWork(DownloadFile f)
        {
            (bool success, string pathToFile) res = (false, string.Empty);
            if (f.IsWinRepository)
                res = Task.Run(() => LoadFileFromRepo(f)).Result;
            else
                res = LoadFile(f).Result;
            if (res.success)
            {
                Context.Parent.Tell(new InstallProgram() { Path = res.pathToFile });
            }
        }
        #endregion
    }
}
