/*
 * Keeps an in-memory catalogue (StorageFiles) of the folders and files under a configured storage
 * folder and serves filtered views of it to callers. It also performs create, rename, move and
 * delete on disk, and updates the catalogue to match. Read rebuilds the catalogue by walking the
 * folder tree and merging per-folder desc.json descriptions; the content getters call Read first
 * whenever DataIsProvided is false. Enablement comes from the settings object: GetEnabled, Update,
 * the checkup timer and CheckupLocation re-query it. Update and OnEnabledChanged serialize their
 * reads through readSemaphore, and the file operations resolve every path against
 * StorageFolderPath.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.Logging;
using System.Text.Json;

namespace Welletec.GARVANEX.Console.Data
{
    public class ConsoleFileRepository : Repository
    {
        /// <summary>
        /// Null when no logger factory was passed to the constructor, so every use below first
        /// checks it for null.
        /// </summary>
        private ILogger? logger;

        public ConsoleFileRepositorySettings? Settings => settings as ConsoleFileRepositorySettings;

        public MountedFolder StorageFolder => Settings.StorageFolder; 

        public string StorageFolderPath => Settings.StorageFolderPath;

        public override PackageFileType PackageFileType => PackageFileType.CONSOLESFILE;

        public bool WriteEnabled => Settings.WriteEnabled;

        /// <summary>
        /// Asks the settings to refresh their write flag, then returns the WriteEnabled property,
        /// which reads Settings.WriteEnabled.
        /// </summary>
        public async Task<bool?> GetWriteEnabled()
        {
            await Settings.GetWriteEnabled();

            return WriteEnabled;
        }

        /// <summary>
        /// A positive cached result is returned without querying the settings unless force is set;
        /// a missing or false result is always re-queried.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
        {
            // результат был проверен
            if ((!Enabled.HasValue || !Enabled.Value) || force)
            {
                // получить включен ли репо в настройках
                await Settings.GetEnabled(requestSource,force,ct).ConfigureAwait(false);

                // перепроверить файл
                if (!Enabled.HasValue || !Enabled.Value)
                {
                    // Clearing DataIsProvided makes the next GetFolders, GetFiles or similar call
                    // run Read again instead of serving a stale catalogue.
                    DataIsProvided = false;
                }
            }
            return Enabled;
        }

        /// <summary>
        /// Обновление состояния репозитория по таймеру 
        /// </summary>
        public override async void OnCheckupTimer()
        {
            // The forced check runs on every tick. The catalogue is refreshed only when the last
            // read is old enough: with GetDataMinInterval 5 and a last read 7 minutes ago, 7 >= 5
            // and Update runs. The checkup notification is raised in both cases.
            await GetEnabled($"ConsoleFileRepo({Name}).OnCheckupTimer",true);

            var deltaMinutes = DateTime.Now.Subtract(LastGetDataTime).TotalMinutes;
            if (deltaMinutes >= GetDataMinInterval)
            {
                await Update();
            }
            RaiseCheckupTimerNotify(this, EventArgs.Empty);
        }

        /// <summary>
        /// Содержимое файлового репо
        /// </summary>
        public List<FileRepoElement>? StorageFiles = new List<FileRepoElement>();

        /// <summary>
        /// Расположение репо
        /// </summary>
        public MountedFolder RepoFolder => Settings.StorageFolder;

        /// <summary>
        /// Подключен сетевой каталог
        /// </summary>
        public bool HasMountData => StorageFolder.HasMountData;

        #region Content

        /// <summary>
        /// Counts only non-folder entries, so the root entry and other folder entries never add to
        /// the total; an empty or null catalogue gives 0.
        /// </summary>
        public int GetFilesCount()
        {
            if (StorageFiles == null) return 0;
            if (StorageFiles.Count() == 0) return 0;
            return StorageFiles.Where(f => f != null && !f.IsFolder)?.Count() ?? 0;
        }

        public int GetScriptCount()
        {
            if (StorageFiles == null) return 0;
            if (StorageFiles.Count() == 0) return 0;
            return StorageFiles.Where(f => f != null && f.LinuxScript && !f.IsFolder)?.Count() ?? 0;
        }

        /// <summary>
        /// One shared list, returned by several getters when nothing matches, so every caller that
        /// gets an empty result holds this same instance.
        /// </summary>
        private List<FileRepoElement> EmptyRet = new List<FileRepoElement>();
        /// <summary>
        /// Возвращает список папок
        /// Папки верхнего репо - корень "ВСЕ ФАЙЛЫ"
        /// </summary>
        /// <returns></returns>
        public async Task<List<FileRepoElement>> GetFolders()
        {
            // Reads the catalogue first if it has not been provided. The result includes the root
            // entry that Read adds with Root set, followed by the other folder entries in
            // catalogue order.
            if (!DataIsProvided)
            {
                await Read("ConsoleFileRepository(" + Name + ").GetFolders");
            }
            return StorageFiles.Where(f => f != null && f.IsFolder)?.ToList() ?? EmptyRet;
        }

        /// <summary>
        /// Возвращает файлы в указанной папке
        /// Если папка не указана, то возращает файлы из корня
        /// Сортировка: по имени файла
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public async Task<List<FileRepoElement>> GetFiles(FileRepoElement folder, string part = "")
        {
            if (!DataIsProvided)
            {
                await Read("ConsoleFileRepository(" + Name + ").GetFiles");
            }
            // A real, non-root folder limits the result to files whose RelativePath equals the
            // folder's FullRelativePath. A null argument, a non-folder or the root entry instead
            // selects every file in the whole catalogue, in any folder.
            if (folder != null && folder.IsFolder && !folder.Root)
            {
                if (String.IsNullOrEmpty(part))
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.RelativePath == folder.FullRelativePath)?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
                else
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.RelativePath == folder.FullRelativePath && (f.Name.Contains(part, StringComparison.InvariantCultureIgnoreCase) || f.Description.Contains(part, StringComparison.InvariantCultureIgnoreCase)))?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
            }
            else
            {
                // A non-empty part keeps only files whose Name or Description contains it,
                // ignoring case; e.g. part "log" matches both "Log.txt" and a file described as
                // "daily logs".
                if (String.IsNullOrEmpty(part))
                {
                    return StorageFiles.Where(f => !f.IsFolder)?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
                else
                {
                    return StorageFiles.Where(f => !f.IsFolder && (f.Name.Contains(part, StringComparison.InvariantCultureIgnoreCase) || f.Description.Contains(part, StringComparison.InvariantCultureIgnoreCase)))?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
            }
        }
        /// <summary>
        /// Возвращает Linux-скрипты в указанной папке
        /// Если папка не указана, то возращает скрипты из корня
        /// Сортировка: по имени файла
        /// </summary>
        /// <param name="folder"></param>
        /// <returns></returns>
        public async Task<List<FileRepoElement>> GetLinuxScripts(FileRepoElement folder, string part = "")
        {
            if (!DataIsProvided)
            {
                await Read("ConsoleFileRepository(" + Name + ").GetLinuxScripts");
            }
            // Filters the same way as GetFiles, plus the LinuxScript flag that Read sets from the
            // file extension.
            if (folder != null && folder.IsFolder && !folder.Root)
            {
                if (String.IsNullOrEmpty(part))
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.LinuxScript && f.RelativePath == folder.FullRelativePath)?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
                else
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.LinuxScript && f.RelativePath == folder.FullRelativePath && (f.Name.Contains(part, StringComparison.InvariantCultureIgnoreCase) || f.Description.Contains(part, StringComparison.InvariantCultureIgnoreCase)))?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(part))
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.LinuxScript)?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
                else
                {
                    return StorageFiles.Where(f => !f.IsFolder && f.LinuxScript && (f.Name.Contains(part, StringComparison.InvariantCultureIgnoreCase) || f.Description.Contains(part, StringComparison.InvariantCultureIgnoreCase)))?.OrderBy(f => f.Name).ToList() ?? EmptyRet;
                }
            }
        }

        /// <summary>
        /// Возвращает список репо-файлов с указанным полным именем
        /// </summary>
        /// <param name="fullRelativePath"></param>
        /// <returns></returns>
        public async Task<List<FileRepoElement>> GetFile(string fullRelativePath)
        {
            if (!DataIsProvided)
            {
                await Read(string.Empty);
            }
            // The catalogue is read before the empty check, so even an empty argument can trigger
            // a Read. Matching ignores case and can return more than one entry when names differ
            // only by case.
            if (String.IsNullOrEmpty(fullRelativePath))
            {
                return EmptyRet;
            }
            return StorageFiles.Where(f => !f.IsFolder && f.FullRelativePath.Equals(fullRelativePath, StringComparison.InvariantCultureIgnoreCase))
                .OrderBy(f => f.Name).ToList() ?? EmptyRet;
        }

        /// <summary>
        /// Returns the absolute path only when the catalogue holds an entry (file or folder) with
        /// this FullRelativePath, ignoring case; otherwise it returns an empty string. The
        /// catalogue is not reread here.
        /// </summary>
        public string GetFilePath(string relativePath)
        {
            // ищем файл с полным именем в БД 
            if (StorageFiles != null && StorageFiles.Any(f => f.FullRelativePath.Equals(relativePath, StringComparison.InvariantCultureIgnoreCase)))
            {
                return Path.Combine(StorageFolderPath, relativePath);
            }
            return string.Empty;
        }

        /// <summary>
        /// Список всех данных из указанной папки
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public List<FileRepoElement> GetFolderContent(string folderPath)
        {
            // Returns an empty list when no entry has exactly this FullRelativePath; otherwise the
            // folder entry comes first, followed by all of its descendants.
            List<FileRepoElement> ret = new List<FileRepoElement>();
            var folder = StorageFiles?.Find(f => f.FullRelativePath == folderPath);
            if (folder != null)
            {
                ret.Add(folder);
                ret.AddRange(GetChildElements(folderPath));
            }
            return ret;
        }

        /// <summary>
        /// Рекурсивный список всех дочерних директорий и файлов
        /// </summary>
        /// <param name="folderPath"></param>
        /// <returns></returns>
        public List<FileRepoElement> GetChildElements(string folderPath)
        {
            // Takes the direct children by RelativePath, ignoring case, then appends the
            // descendants of each child folder. For folder "a" holding file "f" and folder "b",
            // where "b" holds "g", the result is f, b, g.
            var result = StorageFiles.Where(f => f.RelativePath.Equals(folderPath, StringComparison.InvariantCultureIgnoreCase))?.ToList() ?? EmptyRet;
            if (result != null)
            {
                // ToList copies the folder children before the loop, so the entries added by
                // AddRange are not visited again at this level; deeper levels are covered by the
                // recursive calls.
                result.Where(f => f.IsFolder)?.ToList()?.ForEach(f => result.AddRange(GetChildElements(f.FullRelativePath)));
            }
            return result ?? EmptyRet;
        }

        #endregion Content

        #region delete

        public async Task<(bool, string)> DeleteFolder(string folderPath)
        {
            // folderPath is relative to the storage root. The existence check goes through
            // CommonFunc, and its message is appended to the error text.
            string localFolderPath = Path.Combine(StorageFolderPath, folderPath);

            var success = false;
            string errMsg = string.Empty;

            (bool, string) dirExists = await CommonFunc.GetDirectoryExistsAsync(localFolderPath);
            if (!dirExists.Item1)
            {
                errMsg = "Папка не найдена: " + folderPath + " : " + dirExists.Item2;
                return (false, errMsg);
            }

            try
            {
                // Recursive delete runs on a worker thread. success is set only when the directory
                // is really gone after Directory.Delete, so a call that returns without removing
                // it still reports failure.
                await Task.Run(() =>
                {
                    Directory.Delete(localFolderPath, true);
                    if (!Directory.Exists(localFolderPath))
                    {
                        success = true;
                        // Removes from the catalogue the folder entry and every descendant that
                        // GetFolderContent finds, matched by FullRelativePath.
                        GetFolderContent(folderPath).ForEach(d => StorageFiles.RemoveAll(f => f.FullRelativePath == d.FullRelativePath));
                    }
                });

                if (success) return (success, string.Empty);
                return (false, "Не удается удалить папку " + folderPath);
            }
            catch (Exception ex) { return (false, ex.Message); }
        }

        public async Task<(bool, string)> RenameFolder(string folderName, string relativePath, string newName)
        {
            // Without a parent path, both names are used as paths directly under the storage root;
            // with one, they are combined with it, e.g. parent "docs", "a" to "b" gives "docs/a"
            // and "docs/b".
            string oldRelativePath = folderName;
            string newRelativePath = newName;
            string errMsg = String.Empty;

            if (!String.IsNullOrEmpty(relativePath))
            {
                newRelativePath = Path.Combine(relativePath, newName);
                oldRelativePath = Path.Combine(relativePath, folderName);
            }
            string path = Path.Combine(StorageFolderPath, oldRelativePath);
            string newPath = Path.Combine(StorageFolderPath, newRelativePath);

            // Both the source and the target must resolve inside the storage root; a name such as
            // "../x" is rejected before anything touches the disk.
            if (!IsInStorageFolder(path) || !IsInStorageFolder(newPath))
            {
                return (false, "Недопустимое имя папки: " + newRelativePath);
            }

            (bool, string) dirExists = await CommonFunc.GetDirectoryExistsAsync(path);
            if (!dirExists.Item1)
            {
                return (false, "Папка не найдена: " + oldRelativePath + " : " + dirExists.Item2);
            }
            // A rename that changes only letter case, or nothing at all, is refused with an empty
            // message. The check runs after the existence test, so a missing source still reports
            // "not found".
            if (folderName.Equals(newName, StringComparison.InvariantCultureIgnoreCase))
            {
                return (false, string.Empty);
            }

            // проверка наличия папки с требуемым именем
            if (StorageFiles.Any(f => f.FullRelativePath.Equals(newRelativePath, StringComparison.InvariantCultureIgnoreCase)))
            {
                return (false, "Папка существует: " + newRelativePath);
            }

            // Directory.Move throws if the target exists on disk; that exception and any other end
            // in the catch, which logs it and returns the message.
            try
            {
                // rename
                Directory.Move(path, newPath);
                if (!Directory.Exists(newPath))
                {
                    return (false, "Операция не выполнена");
                }
                // обновляем пути дочерних папок и файлов
                StorageFiles?.ForEach(f =>
                {
                    // The renamed folder gets its new Name; entries inside it get the old prefix
                    // swapped in RelativePath. With old "docs/a" and new "docs/b", a RelativePath
                    // of "docs/a/sub" becomes "docs/b" + "/sub". The separator test keeps
                    // "docs/ab" from matching.
                    if (f.IsFolder && f.FullRelativePath == oldRelativePath)
                        f.Name = newName;
                    else if (f.RelativePath == oldRelativePath || f.RelativePath.StartsWith(oldRelativePath + Path.DirectorySeparatorChar))
                        f.RelativePath = newRelativePath + f.RelativePath.Substring(oldRelativePath.Length);
                });
                return (true, string.Empty);
            }
            catch (Exception ex) 
            { 
                errMsg = ex.Message;
                CommonData.LogErrorPlus("ConsoleFileRepo.RenameFolder error: " + ex.Message);
            }
            return (false, errMsg);
        }

        public async Task<(int,string)> MoveToFolder(string newFolderPath, List<FileRepoElement> files)
        {
            // newFolderPath is relative to the storage root. Missing source files are skipped
            // silently and add nothing to the error text.
            int movedCount = 0;
            string errMsg = "";

            await Task.Run(() =>
            {
                foreach (var file in files)
                {
                    string existFilePath = Path.Combine(StorageFolderPath, file.FullRelativePath);
                    // проверить существование файла
                    if (System.IO.File.Exists(existFilePath))
                    {
                        string newFilePath = Path.Combine(StorageFolderPath, newFolderPath, file.Name);
                        // Skips a file already in the target folder. The paths are compared after
                        // full resolution, ignoring case on Windows, which keeps the delete below
                        // from removing the source itself.
                        if (string.Equals(Path.GetFullPath(existFilePath), Path.GetFullPath(newFilePath), OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)) continue;
                        // A same-named file in the target folder is deleted first, so the move
                        // overwrites it. Only the moved entry's RelativePath is changed in the
                        // catalogue; an entry that stood for the overwritten file stays.
                        try
                        {
                            // удалить файл, если в новой папке такой есть
                            if (System.IO.File.Exists(newFilePath)) System.IO.File.Delete(newFilePath);
                            // переместить
                            System.IO.File.Move(existFilePath, newFilePath);

                            // проверить выполнено
                            if (System.IO.File.Exists(newFilePath))
                            {
                                // The catalogue entry is updated and counted only when the file is
                                // found at its new location.
                                file.RelativePath = newFolderPath;
                                movedCount++;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-file errors are collected, one line each, and the loop
                            // continues, so the result is (files moved, all error lines).
                            errMsg += file.Name + ": " + ex.Message + "\n";
                        }
                    }
                }
            });

            return (movedCount, errMsg);
        }
        /// <summary>
        /// Вызывающий метод должен обеспечить обновление UI
        /// </summary>
        /// <param name="folderPath"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public async Task<(int, string)> DeleteFiles(string folderPath,List<FileRepoElement> files)
        {
            // Each file is located by its own FullRelativePath under the storage root. The count
            // covers only files that no longer exist after Delete, and entries are removed from
            // the catalogue by reference.
            int deletedCount = 0;
            string errMsg = "";
            folderPath = Path.Combine(StorageFolderPath,folderPath);

            await Task.Run(()=>
            {
                foreach (var file in files)
                {
                    string filePath = Path.Combine(StorageFolderPath, file.FullRelativePath);
                    if (System.IO.File.Exists(filePath))
                    {
                        try
                        { 
                            System.IO.File.Delete(filePath);
                            if (!System.IO.File.Exists(filePath)) 
                            {
                                StorageFiles.Remove(file); 
                                deletedCount++; 
                            }
                        }
                        catch (Exception ex)
                        { 
                            errMsg += file.Name + ": " + ex.Message + "\n";
                        }
                    }
                }
            }
            );

            return (deletedCount,errMsg);
        }

        /// <summary>
        /// The base class receives the settings. A null logger factory leaves logger null.
        /// </summary>
        public ConsoleFileRepository(RepositorySettings settings, ILoggerFactory loggerFactory) : base(settings)
        {
            logger = loggerFactory?.CreateLogger<ConsoleFileRepository>();
            // OnEnabledChanged is subscribed only when the settings are of the console type, so
            // other settings objects never trigger the automatic Read.
            if (settings is ConsoleFileRepositorySettings consoleSetting)
            {
                RepoEnabledChangedNotify += (object? sender, EventArgs eArgs) =>
                {
                    OnEnabledChanged(sender, eArgs);
                };
            }
        }

        public async Task<(bool, string, FileRepoElement?)> AddFolder(string folderName, string relativePath = "")
        {
            // Builds the target under the storage root, placing it inside relativePath when one is
            // given, and rejects anything that resolves outside the root.
            string path = Path.Combine(StorageFolderPath, folderName);
            string errMsg = string.Empty;

            if (!string.IsNullOrEmpty(relativePath))
            {
                path = Path.Combine(StorageFolderPath, relativePath, folderName);
            }

            if (!IsInStorageFolder(path))
            {
                return (false, "Недопустимое имя папки: " + folderName, null);
            }

            try
            {
                if (!Directory.Exists(path))
                {
                    // A top-level folder is created directly and checked afterwards. A nested one
                    // goes through CommonFunc.CreateCombinePath, which returns an empty path plus
                    // a message on failure.
                    if (string.IsNullOrEmpty(relativePath))
                    {
                        Directory.CreateDirectory(path);
                        if (!Directory.Exists(path))
                        {
                            return (false, "Нераспознанная ошибка", null);
                        }
                    }
                    else
                    {
                        var parts = path.Split(Path.PathSeparator, StringSplitOptions.RemoveEmptyEntries);
                        var combinePath = await CommonFunc.CreateCombinePath(parts);
                        path = combinePath.Item1;

                        if (string.IsNullOrEmpty(path))
                        {
                            return (false, combinePath.Item2, null);
                        }
                    }
                }

                // The new entry is added to the catalogue whether the directory was just created
                // or already existed.
                FileRepoElement newFolder = new FileRepoElement(){IsFolder = true, Name = folderName, RelativePath = relativePath, RepoName = settings.Name };
                StorageFiles?.Add(newFolder);
                return (true, string.Empty, newFolder);
            }
            catch (Exception ex) 
            { 
                errMsg = ex.Message;
                CommonData.LogErrorPlus("ConsoleFileRepo.AddFolder error: " + ex.Message);
            }
            return (false, errMsg, null);
        }

        public async Task<(bool, string)> AddFile(IBrowserFile file, long bufferSize, string relativePath = "")
        {
            // The first path is built with OneSlashPath for the root case; when relativePath is
            // given it is rebuilt with Path.Combine below.
            string filePath = String.IsNullOrEmpty(relativePath) ? file.Name : Path.Combine(relativePath, file.Name);
            string path = CommonFunc.OneSlashPath(StorageFolderPath, filePath, false);

            string errMsg = string.Empty;

            if (!string.IsNullOrEmpty(relativePath))
            {
                CommonData.LogInfo($"В файловый репозиторий {StorageFolderPath} добавляется файл: RelativePath {relativePath} Name {file.Name}");
                path = Path.Combine(StorageFolderPath, relativePath, file.Name);
            }
            else
            {
                CommonData.LogInfo("В файловый репозиторий " + StorageFolderPath + " добавляется файл: " + file.Name);
            }

            // Every separator in the target path is switched to the style StorageFolderPath
            // already uses. With "/srv/repo" and relativePath "a\b", the path becomes
            // "/srv/repo/a/b/name". If the root has no separator, a mount point or Windows gets a
            // backslash and anything else gets "/".
            string slash = "";
            if (StorageFolderPath.Contains('\\')) slash = @"\";
            else if (StorageFolderPath.Contains('/')) slash = @"/";
            if (slash.Empty())
            {
                if (StorageFolder.IsMountPoint || OperatingSystem.IsWindows()) slash = @"\"; else slash = @"/";
            }
            path = path.Replace("\\", slash).Replace("/", slash);
            CommonData.LogInfo("Расположение файла в репозитории: " + path);

            // Checked after the separators are rewritten, so the containment test sees the exact
            // path that will be opened.
            if (!IsInStorageFolder(path))
            {
                return (false, "Недопустимое имя файла: " + file.Name);
            }

            try
            {
                // FileMode.Create overwrites an existing file of the same name.
                await using (FileStream fs = new(path, FileMode.Create))
                {
                    try
                    {
                        // OpenReadStream takes bufferSize as the maximum allowed size; a larger
                        // upload throws, and the exception is recorded here rather than rethrown.
                        await file.OpenReadStream(bufferSize).CopyToAsync(fs);
                    }
                    catch(Exception ex)
                    {
                        errMsg = ex.Message;
                    }
                }

                // After a failed copy the partly written file is deleted and the copy error is
                // returned, so no truncated file is left behind.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    File.Delete(path);
                    return (false, errMsg);
                }

                if (!File.Exists(path))
                {
                    return (false, string.IsNullOrEmpty(errMsg) ? "Нераспознанная ошибка" : errMsg);
                }

                CommonData.LogInfo("Файл добавлен: " + path);
                // FileSize comes from the browser's reported size, not from the written file. No
                // description is attached until the next Read merges desc.json.
                StorageFiles?.Add(new FileRepoElement { RepoName = settings.Name, Name = file.Name, RelativePath = relativePath, FileSize = file.Size });
                return (true, errMsg);
            }
            catch (Exception ex) 
            { 
                errMsg = ex.Message;
                CommonData.LogErrorPlus("ConsoleFileRepo.AddFile error: " + ex.Message);
            }
            return (false, errMsg);
        }

        /// <summary>
        /// The root gets a trailing separator before the prefix test, so "/srv/repo2/x" does not
        /// count as inside "/srv/repo". An empty root falls back to the current directory, and case
        /// is ignored only on Windows.
        /// </summary>
        private bool IsInStorageFolder(string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(StorageFolderPath) ? "." : StorageFolderPath);
            if (!Path.EndsInDirectorySeparator(root)) root += Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, OperatingSystem.IsWindows() ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }

        public string GetLocalPath(FileRepoElement? file)
        {
            // A null element or the root folder entry maps to the storage root itself; any other
            // entry is combined with its FullRelativePath.
            if (file == null || (file != null && file.IsFolder && file.Root))
            {
                return StorageFolderPath;
            }
            return Path.Combine(StorageFolderPath, file.FullRelativePath);
        }
        #endregion

        #region desc.json

        /// <summary>
        /// Читать desc.json из указанной папки
        /// </summary>
        /// <param name="folder">Полное имя папки</param>
        /// <returns></returns>
        public List<FileRepoDesc>? ReadDesc(string folder)
        {
            // Returns null both when desc.json is absent and when its JSON cannot be parsed; Read
            // treats null as "create a new one". An error while opening or reading the file is not
            // caught here.
            string descFilePath = Path.Combine(folder, "desc.json");
            List<FileRepoDesc>? desc = null;
            if (System.IO.File.Exists(descFilePath))
            {
                using (StreamReader r = new StreamReader(descFilePath))
                {
                    string json = r.ReadToEnd();
                    try
                    {
                        desc = JsonSerializer.Deserialize<List<FileRepoDesc>>(json, CommonSerializeOptions.Get());
                    }
                    catch
                    {
                        // игнорируем ошибки
                    }
                }
            }
            return desc;
        }
        public async Task<bool> WriteDesc(string folder, List<FileRepoDesc> desc)
        {
            // Creates or overwrites desc.json in the given absolute folder. Serialization errors
            // are swallowed, so the result only says whether the file exists afterwards.
            string descFilePath = Path.Combine(folder, "desc.json");
            try
            {
                await using FileStream createStream = System.IO.File.Create(descFilePath);
                await JsonSerializer.SerializeAsync(createStream, desc, CommonSerializeOptions.Get());
            }
            catch
            {
                // игнорируем ошибки
            }
            // проверка
            if (System.IO.File.Exists(descFilePath))
            {
                // Marks desc.json hidden; a failure to set the attribute is ignored and does not
                // change the result.
                try
                { System.IO.File.SetAttributes(descFilePath, System.IO.File.GetAttributes(descFilePath) | FileAttributes.Hidden); }
                catch
                { }

                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Settings of any other type are ignored. For the console type the base update is always
        /// forced, the location is then rechecked, and listeners are notified last.
        /// </summary>
        public override async Task UpdateSettings(RepositorySettings settings, string source, bool force = true)
        {
            if (settings is ConsoleFileRepositorySettings newSettings)
            {
                await base.UpdateSettings(newSettings, source, true);

                await CheckupLocation("ConsoleFileRepo(" + newSettings.Name + ").UpdateSettings");

                RaiseUpdateNotify(this, EventArgs.Empty);
            }
        }

        public override async Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default)
        {
            // Holding readSemaphore keeps this refresh from overlapping the Read started by
            // OnEnabledChanged.
            await readSemaphore.WaitAsync(); // занять семафор
            try
            {
                // проверить подключен ли
                if (!Enabled.HasValue || force)
                {
                    await GetEnabled("ConsoleFileRepo.Update", force,ct); // по результату наступит событие OnEnabledChanged
                    // Write permission is refreshed only when the enabled state was just
                    // re-queried and came back true.
                    if (Enabled.GetValueOrDefault())
                    {
                        await Settings.GetWriteEnabled();
                    }
                }
                // Without force and with an already known enabled state, this reads the catalogue
                // straight away with no new enablement check.
                if (Enabled.GetValueOrDefault())
                {
                    await Read("ConsoleFileRepo.Update");
                }
            }
            finally
            {
                readSemaphore.Release();
            }
        }

        public override async Task Connect(string source, bool force = false, CancellationToken ct = default)
        {
        }

        public async Task Read(string requestSource)
        {
            // The catalogue is cleared first, so callers see it empty or partly filled until the
            // walk finishes. If the repository is unused or disabled, it stays empty but is still
            // marked as provided.
            StorageFiles?.Clear();

            if (Use && Enabled.GetValueOrDefault())
            {
                // для исключения ошибок что файла нет, когда он есть, ставим первой проверку сетевого диска
                // 1-е подключаемни может не удаться в связи в ошибкой  
                // Linux
                await Settings.StorageFolder.MapNetworkDrive($"FileRepo {settings.Name} Read {requestSource}");

                #region GetFiles

                // The root length marks where relative paths start: a parent directory longer than
                // the root and containing it gets the root plus one separator cut off.
                var ConsoleFileRepoRelativePathLength = StorageFolderPath.Length;
                var (repoExists,repoMessage) = await CommonFunc.GetDirectoryExistsAsync(StorageFolderPath, 7);
                if (repoExists)
                {
                    var directories = new List<(DirectoryInfo, int)>();
                    try
                    {
                        // корень
                        StorageFiles?.Add(new FileRepoElement { Name = "ВСЕ ФАЙЛЫ", RelativePath = "", IsFolder = true, Root = true });
                        // The root is added at level 0 and CommonFunc's subdirectories from level
                        // 1; only levels above 0 become folder entries, because the root is
                        // already represented by the Root entry.
                        directories.Add((new DirectoryInfo(StorageFolderPath), 0));
                        directories.AddRange(CommonFunc.GetAllDirectories(StorageFolderPath, 1));

                        //
                        // заполнить список папок
                        //
                        // директории
                        directories.Where(dir => dir.Item2 > 0)?.ToList().ForEach(dir =>
                        {
                            // A folder's RelativePath is its parent's path. With root "/srv/repo",
                            // "/srv/repo/x/y" has parent "/srv/repo/x", so RelativePath is "x";
                            // "/srv/repo/x" has parent "/srv/repo", which is not longer than the
                            // root, so it gets "".
                            string relPath = Path.GetDirectoryName(dir.Item1.FullName)??"";
                            if (relPath.Length > ConsoleFileRepoRelativePathLength && relPath.Contains(StorageFolderPath))
                            {
                                relPath = relPath.Substring(StorageFolderPath.Length + 1);
                            }
                            else
                            {
                                relPath = "";
                            }
                            StorageFiles?.Add(
                                new FileRepoElement
                                {
                                    RepoName = settings.Name,
                                    IsFolder = true,
                                    Name = dir.Item1.Name,
                                    RelativePath = relPath,
                                    Level = dir.Item2
                                });
                        });
                    }
                    catch (Exception ex)
                    {
                        if (logger != null) CommonData.LogError(logger, "ConsoleFileRepository.Read error " + ex.Message);
                    }

                    //
                    // заполнить список файлов
                    //
                    try
                    {
                        // Files named .sh or .h, and files with no extension at all (the empty
                        // string entry), are flagged as Linux scripts.
                        string[] linuxScriptsExtensions = { ".sh", "", ".h" };
                        
                        foreach (var dir in directories)
                        {
                            FileInfo[] dirFiles = dir.Item1.GetFiles();
                            if (dirFiles != null && dirFiles.Count() > 0)
                            {
                                List<FileRepoElement> dirElements = new List<FileRepoElement>();

                                // список файлов для папки
                                foreach (var file in dirFiles.Where(file => !file.Name.Equals("desc.json", StringComparison.InvariantCultureIgnoreCase)))
                                {
                                    // для файлов в корне задаем пустую папку, пусть будет ""
                                    var fileDir = file.DirectoryName ?? "";
                                    
                                    // Same rule as for folders: a file in "/srv/repo/x" gets
                                    // RelativePath "x", and a file directly in the root gets "".
                                    if (fileDir.Length > ConsoleFileRepoRelativePathLength && fileDir.Contains(StorageFolderPath))
                                    {
                                        fileDir = fileDir.Substring(StorageFolderPath.Length + 1);
                                    }
                                    else
                                    {
                                        fileDir = "";
                                    }

                                    FileRepoElement element = new()
                                    {
                                        RepoName = settings.Name,
                                        Name = file.Name,
                                        RelativePath = fileDir,
                                        FileSize = file.Length,
                                        LinuxScript = linuxScriptsExtensions.Contains(file.Extension)
                                    };
                                    dirElements.Add(element);
                                }

                                //
                                // desc.json
                                //
                                var desc = ReadDesc(dir.Item1.FullName);
                                
                                // не удалось считать - создаем файл
                                if (desc == null)
                                {
                                    desc = new List<FileRepoDesc>();
                                    // заполняем описания
                                    dirElements?.ForEach(f =>
                                    {
                                        desc.Add(new FileRepoDesc { FullRelativePath = f.FullRelativePath });
                                    });
                                    // A missing or unreadable desc.json is replaced by a new one
                                    // listing every file in the folder with no description. Later
                                    // Reads then find it and merge its descriptions.
                                    await WriteDesc(dir.Item1.FullName, desc);
                                }
                                // соединяем файлы с описанием
                                else
                                {
                                    // Descriptions are matched to files by FullRelativePath.
                                    // Entries for files that no longer exist are ignored, and new
                                    // files without an entry keep an empty description.
                                    desc.ForEach(d =>
                                    {
                                        var file = dirElements.Find(f => f.FullRelativePath == d.FullRelativePath);
                                        if (file != null)
                                        {
                                            file.Description = d.Description;
                                        }
                                    });
                                }
                                // A folder's files are added only after its descriptions are
                                // merged, so every file entry in the catalogue already carries its
                                // description.
                                if ((dirElements?.Count ?? 0) > 0) StorageFiles?.AddRange(dirElements);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        if (logger != null) CommonData.LogError(logger, "ConsoleFileRepository.Read error " + ex.Message);
                    }

                    #endregion
                }
                else
                {
                    CommonData.ConsoleInfo("ConsoleFileRepo.Read " + StorageFolderPath + " NOT FOUND!");
                }
                if (StorageFiles != null)
                {
                    CommonData.ConsoleInfo($"ConsoleFileRepo.Read found {StorageFiles.Count()} files");
                }
            } // if (Use && Enabled.Value)
            
            // Listeners are notified and the read time and DataIsProvided are set even when the
            // folder was missing or disabled, so the timer interval and the getters treat that
            // empty result as current.
            RaiseReadFinishNotify(this, EventArgs.Empty);
            LastGetDataTime = DateTime.Now;
            DataIsProvided = true;
        }
        
        /// <summary>
        /// Подключение нового DataSource.RepoSettings
        /// или изменился статус репо
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        private async void OnEnabledChanged(object? sender, EventArgs eArgs)
        {
            // Logs the new state; only a change to enabled starts a full Read, under the same
            // semaphore Update uses.
            var message = $"ConsoleFileRepo({Name}) {(Enabled.HasValue && Enabled.Value ? "Enabled" : "TurnedOff")} NOW! ConsoleFileRepo.OnEnabledChanged";
            CommonData.ConsoleInfo(message, LogLevel.Information);
            if (Enabled.GetValueOrDefault())
            {
                // изменилость состояние файлового репо
                await readSemaphore.WaitAsync();
                try
                {
                    await Read(message);
                }
                finally
                {
                    readSemaphore.Release();
                }
            }
        }

        public async Task<bool?> ContainsAnyData()
        {
            // When settings.Buf is false, the answer comes from the catalogue, reading it first if
            // needed. When it is true, the disk is inspected directly and the catalogue is marked
            // provided without being read.
            if (!settings.Buf)
            {
                if (!DataIsProvided)
                {
                    await Read("ConsoleFileRepository(" + Name + ").ContainsAnyData");
                }
                if (DataIsProvided)
                {
                    return GetFilesCount() > 0;
                }
            }
            else
            {
                DataIsProvided = true;
                return await RepoNoEmpty();
            }
            return null;
        }

        /// <summary>
        /// Looks one level deep only: true if any file sits in the root or in a direct subfolder. A
        /// file found only in "a/b/c.txt" gives false.
        /// </summary>
        public async Task<bool?> RepoNoEmpty()
        {
            if (!StringExtensions.Empty(StorageFolderPath))
            {
                try
                {
                    var (result, message) = await CommonFunc.GetDirectoryExistsAsync(StorageFolderPath);
                    if (result)
                    {
                        // проверка наличия папок
                        var dir = new DirectoryInfo(StorageFolderPath);
                        // Returns null rather than false when the path is empty, the folder is
                        // missing, or listing throws.
                        var dirs = dir.GetDirectories("*");
                        if (dirs != null && dirs.Count() > 0)
                        {
                            foreach (var d in dirs)
                            {
                                // проверка наличия файлов в папке
                                var dirFiles = d.GetFiles("*");
                                if (dirFiles != null && dirFiles.Count() > 0)
                                {
                                    return true;
                                }
                            }
                        }
                        // проверка наличия файлов в корне
                        var files = dir.GetFiles("*");
                        if (files != null && files.Count() > 0)
                        {
                            return true;
                        }
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    if (logger != null) CommonData.LogError(logger,"ConsoleFileRepo.RepoNoEmpty error: " + ex.Message);
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetFilePath, this match is case-sensitive and considers files only.
        /// </summary>
        public bool ContainsFile(string filePath)
        {
            return StorageFiles.Any(f=> !f.IsFolder && f.FullRelativePath == filePath);
        }

        #region Проверка состояния
        /// <summary>
        /// Sets the location status and the Enabled flag in three cases: no path, repository
        /// unused, or a real check. Only the last maps the network drive, checks existence and on
        /// Linux may mount the share.
        /// </summary>
        public async Task CheckupLocation(string requestSource)
        {
            bool unix = System.OperatingSystem.IsLinux();

            string path = Settings.Path;
            // An empty path or an unused repository forces Enabled to false without touching the
            // disk.
            if (String.IsNullOrEmpty(StorageFolderPath))
            {
                if (logger != null) CommonData.LogInfo(logger,"Файловый репо " + Name + ": Путь не задан");
                Settings.StorageFolder.iPath.LocationError("Путь не задан");
                Enabled = false;
            }
            else if (!Use)
            {
                if (logger != null) CommonData.LogInfo(logger,"Файловый репо " + Name + ": Отключен");
                Settings.StorageFolder.iPath.LocationNothing("Репозиторий отключен");
                Enabled = false;
            }
            else
            {
                // The existence check uses Settings.Path, while the empty check above tests
                // StorageFolderPath.
                RepoFolder.iPath.LocationCheckup("Проверка репозитория...");
                if (logger != null) CommonData.LogInfo(logger,$"Файловый репо {Name} CheckupLocation({path}) started << {requestSource} {(Settings.UseNeworkCredentials ? (Settings.NetworkDriveMapped ? "NETWORK DRIVE MAPPED" : "NETWORK DRIVE IS NOT MAPPED") : "")}");

                await RepoFolder.MapNetworkDrive($"{nameof(WinRepo)}.{nameof(CheckupLocation)}({Settings.Name} {path})");
                var dirExists = await CommonFunc.GetDirectoryExistsAsync(path);

                // репо не найден
                if (!dirExists.Item1)
                {
                    if (logger != null) CommonData.LogInfo(logger,"Файловый репо " + Name + ": Путь не найден: " + path);
                    RepoFolder.iPath.LocationError("Путь не найден");
                    Enabled = false;
                }
                else // указанный адрес репо доступен
                {
                    Settings.StorageFolder.iPath.LocationCheckup("Проверка репозитория...");
                    // Linux
                    if (unix && RepoFolder.Mounted)
                    {
                        // если был подключен указанный источник данных, то выполняем проверку является ли указанный путь точкой монтирования
                        // поиск объекта из /etc/fstab в /etc/mtab 
                        CommonData.LogInfo("Файловый репо " + Name + ": Выполняется проверка является ли адрес точкой монтирования");
                        // On Linux with a configured mount, this waits for the folder to become a
                        // mount point. If it still is not one and mount data exists, the share is
                        // mounted from the settings.
                        var waitMountPoint = await RepoFolder.WaitMountPoint(true,"ConsoleFleRepo.CheckupLocation << " + requestSource);
                        CommonData.LogInfo($"Файловый репо {Name}: Is mount point {waitMountPoint.Item1} HasMountData {HasMountData} {waitMountPoint.Item3}");
                        // не является точкой монтирования - монтировать
                        if (!RepoFolder.IsMountPoint && HasMountData)
                        {
                            // созданный каталог - не является точкой монтирования
                            // монтируем
                            CommonData.ConsoleInfo($"Автоматическое монтирование файлового репо {Name} >>  {RepoFolder.iPath} >> {RepoFolder.iMountPath}", LogLevel.Information);
                            var mountResult = await Settings.MountShare("ConsoleFleRepo.CheckupLocation << " + requestSource);
                            // результат см в результате монтирования
                        }
                    }
                    // Enablement is re-queried with force after any mount attempt, so the result
                    // reflects the folder as it is now.
                    var enb = await GetEnabled("ConsoleFleRepo.CheckupLocation << " + requestSource,force: true);

                    CommonData.ConsoleInfo("ConsoleFleRepo.CheckupLocation: Enabled = " + enb, LogLevel.Information);
                    // When enabled, write permission is refreshed and ContainsAnyData runs, which
                    // may read the whole catalogue; the location is marked successful whatever
                    // that returns.
                    if (enb == true)
                    {
                        await GetWriteEnabled();

                        var containsData = await ContainsAnyData();

                        if (containsData == true)
                        {
                            RepoFolder.iPath.LocationSuccess();
                        }
                        else
                        {
                            RepoFolder.iPath.LocationSuccess();
                        }
                        if (RepoFolder.IsMountPoint)
                        {
                            RepoFolder.iPath.AddMessage("Подключен сетевой каталог");
                        }
                    }
                    else
                    {
                        // A disabled result gives one of two warnings, depending on whether the
                        // folder is a mount point.
                        if (RepoFolder.IsMountPoint)
                        {
                            RepoFolder.iPath.LocationWarning("Подключенный ресурс недоступен");
                        }
                        else
                        {
                            RepoFolder.iPath.LocationWarning("Сетевой каталог не подключен");
                        }
                    }
                }
            }
        }
        #endregion
    }
}
