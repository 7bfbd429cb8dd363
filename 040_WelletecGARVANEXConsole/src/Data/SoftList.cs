/*
 * Keeps a process-wide catalogue of downloadable packages under the web root's download folder.
 * The catalogue is rebuilt from download.json and from the files actually on disk, then written
 * back to download.json and its downloadLocal.json copy. Construction starts GetFiles and, unless
 * called for a controller, Update. GetFiles loads the JSON, drops entries whose files are gone,
 * recovers or adds entries for unlisted files, then calls RemakeJson. Update looks in each entry's
 * UpdateAddress folder for a higher-versioned file and copies it over the local one, keeping a
 * backup. The list and the semaphores are static, so all instances share them.
 */
using Welletec.GARVANEX.PGSQL;
using Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Welletec.GARVANEX.Common;



namespace Welletec.GARVANEX.Console.Data
{
    public class SoftList
    {
        /// <summary>
        /// Guards reading and writing download.json. It is static with a single slot, so only one
        /// holder is allowed across all instances. SemaphoreSlim is not reentrant, so code that
        /// holds it must not call RemakeJson.
        /// </summary>
        private static readonly SemaphoreSlim jsonSemaphore = new SemaphoreSlim(1, 1);
        private static readonly SemaphoreSlim downloadSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Lets only one Update run at a time. Update acquires jsonSemaphore (through RemakeJson)
        /// while holding this one, so nothing should take them in the reverse order.
        /// </summary>
        private static readonly SemaphoreSlim updateSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Used to match relative file names and paths, so entries that differ only in letter case
        /// count as the same file.
        /// </summary>
        StringComparison ignoreCase = StringComparison.InvariantCultureIgnoreCase;
        /// <summary>
        /// Shared catalogue for every instance. Each GetFiles run either replaces it from
        /// download.json or edits it in place.
        /// </summary>
        private static List<Soft> _soft = null;
        public List<Soft> soft { get { return _soft; } }

        /// <summary>
        /// Time of the last load. It starts a day in the past, so the first controller call never
        /// falls inside GetFiles' 180-minute reuse window.
        /// </summary>
        public static DateTime _softTime = DateTime.Now.AddDays(-1);



        /// <summary>
        /// OnStart's task is not awaited, so the constructor returns while the scan and update may
        /// still be running. Until they finish, soft may show the previous shared list or null.
        /// </summary>
        public SoftList(bool controller = false, bool readLocalCopy = false)
        {
            OnStart(controller, readLocalCopy);
        }

        /// <summary>
        /// Runs the scan first so that Update works on the freshly reconciled list. Controller
        /// callers only load the catalogue and never trigger updates.
        /// </summary>
        private async Task OnStart(bool controller, bool readLocalCopy)
        {
            await GetFiles(controller, readLocalCopy);
            if (!controller)
                await Update();
        }


        /// <summary>
        /// Serializes the shared list to download.json, then copies it over downloadLocal.json, so
        /// the local copy mirrors the last successful write; GetLocalSoft later reads that copy to
        /// recover descriptions. Returns true only when both steps complete, and false when the
        /// list is null or any step throws. The source text only labels the log line.
        /// </summary>
        public async Task<bool> RemakeJson(string source )
        {
            await jsonSemaphore.WaitAsync();
            CommonData.LogWarning("SoftList.RemakeJson  (" + source + ")");
            try
            {
                if (soft != null)
                {
                    var jsonPath = Path.Combine(CommonData.WebRootPath, "download", "download.json");
                    try
                    {
                        // File.Create truncates any existing download.json. If serialization
                        // throws, the copy below is skipped and downloadLocal.json keeps its
                        // previous content.
                        using(var createStream = File.Create(jsonPath))
                        {
                            await JsonSerializer.SerializeAsync(createStream, soft, CommonSerializeOptions.Get());
                        }
                        if(File.Exists(jsonPath))
                        {
                            string localCopyPath = Path.Combine(CommonData.WebRootPath, "download", "downloadLocal.json");
                            File.Copy(jsonPath, localCopyPath, true);
                            return true;
                        }
                       
                    }
                    catch (Exception ex)
                    {
                        CommonData.LogError("SoftList.RemakeJson error: " + ex.Message);
                    }
                }
                else
                    CommonData.LogError("SoftList.RemakeJson error: soft is null!!!");
            }
            finally
            {
                jsonSemaphore.Release();
            }
            return false;
        }
        /// <summary>
        /// Checks each entry that has an UpdateAddress for a newer file in that folder and installs
        /// it. Returns whether any entry changed, plus messages for each success and each failed
        /// copy. Errors outside the copy step are only written to the console.
        /// </summary>
        public async Task<(bool upd,List<string> goodNews, List<string> errors)> Update()
        {
            bool upd = false;
            List<string> goodNews = new List<string>();
            List<string> errors = new List<string>();
            await updateSemaphore.WaitAsync();
            try
            {
                // Entries without an UpdateAddress are never touched here.
                if (_soft != null && _soft.Any(sft => !sft.UpdateAddress.Empty()))
                {
                    foreach (var sft in _soft.Where(sft => !sft.UpdateAddress.Empty()))
                    {
                        string address = sft.UpdateAddress;

                        string filePath = Path.Combine(CommonData.WebRootPath, "download", sft.FullRelativeName);
                        try
                        {
                            // The address is only treated as a directory path; any other value is
                            // skipped silently.
                            if (System.IO.Directory.Exists(address))
                            {

                                var dir = new DirectoryInfo(address);
                                var file = new FileInfo(filePath);
                                if (dir != null && file != null && System.IO.Directory.Exists(address))
                                {
                                    // Version reads the version from the file name. When the name
                                    // carries none, the version stored in the entry becomes the
                                    // baseline for comparison.
                                    var fileVer = file.Version(null);
                                    var ver = fileVer.version ?? sft.Version;
                                    string clearName = fileVer.clearName;
                                    // Trim removes dots from both ends of the name. For a clear
                                    // name 'tool.' and extension '.msi' the search pattern becomes
                                    // '*tool*.msi', so any file containing that name with the same
                                    // extension is a candidate.
                                    if (clearName.EndsWith("."))
                                    {
                                        clearName = clearName.Trim('.');
                                    }
                                    var files = dir.AllFiles("*" + clearName + "*" + file.Extension);
                                    if (files != null && files.Count() > 0)
                                    {
                                        // Picks the highest version above the current one: with
                                        // current 1.2 and candidates 1.1, 1.3 and 1.5, the entry
                                        // moves to 1.5.
                                        if (files.Any(fv => fv.version > ver))
                                        {
                                            var newVersion = files.Where(fv => fv.version > ver).ToList().OrderBy(fv => fv.version).Last();
                                            if (newVersion != null)
                                            {
                                                // The backup sits in the entry's relative folder
                                                // with '_backup' before the extension. GetFiles
                                                // skips names containing 'backup', so a leftover
                                                // backup is never catalogued.
                                                var backFilePath = file.WithoutExt() + "_backup" + file.Extension;
                                                backFilePath = Path.Combine(CommonData.WebRootPath, "download", sft.RelativePath, backFilePath);
                                                string oldFilePath = file.FullName;
                                                string fileName = file.Name;
                                                // The target path keeps the new file's own name, so
                                                // the installed file ends up renamed to match the
                                                // source version.
                                                string newFilePath = Path.Combine(CommonData.WebRootPath, "download", sft.RelativePath, newVersion.file.Name);
                                                int method = 1;
                                                if (method == 1)
                                                {
                                                    try
                                                    {
                                                        // The backup is taken before the old file is
                                                        // overwritten, so a failed copy can be rolled back
                                                        // below.
                                                        File.Copy(oldFilePath, backFilePath, true);

                                                        // New content is copied over the old path first; the
                                                        // rename to the new name only happens after the copy
                                                        // succeeds.
                                                        var updateResult = await UpdateFile(newVersion.file, oldFilePath);
                                                        if (updateResult.success)
                                                        {
                                                            if (!oldFilePath.Equals(newFilePath, StringComparison.InvariantCultureIgnoreCase))
                                                            {
                                                                // If a file with the new name already exists it is
                                                                // left as is, and the overwritten old file is simply
                                                                // deleted, so the entry then points at that existing
                                                                // file.
                                                                if(!File.Exists(newFilePath))
                                                                    File.Move(oldFilePath, newFilePath);
                                                                if (File.Exists(oldFilePath))
                                                                    File.Delete(oldFilePath);
                                                            }
                                                            // Entry fields change only after a successful copy,
                                                            // which keeps the catalogue in step with the disk.
                                                            sft.Version = newVersion.version;
                                                            sft.FileName = newVersion.file.Name;
                                                            sft.UpdateDate = DateTime.Now;
                                                            upd = true;
                                                            try
                                                            {
                                                                // A failure to delete the backup is ignored, and the
                                                                // update still counts.
                                                                File.Delete(backFilePath);
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string s = ex.Message;
                                                            }
                                                            goodNews.Add($"Файл обновлен {fileName} => {sft.FileName} {sft.Version?.ToStringEx()} ");
                                                           
                                                        }
                                                        else
                                                        {
                                                            // UpdateFile reported failure, so the backup is
                                                            // copied back over the original, which may have been
                                                            // truncated.
                                                            try { File.Copy(backFilePath, oldFilePath, true); } catch { }
                                                            errors.Add("Файл не обновлен " + fileName + ": " + updateResult.result);
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        try
                                                        {
                                                            File.Move(backFilePath, oldFilePath);  //   Пытаемся восстановить файл
                                                        }
                                                        catch { }
                                                        errors.Add("Файл не обновлен " + fileName + ": " + ex.Message);
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            // Each entry has its own catch, so one unreachable folder or locked
                            // file does not stop the remaining entries.
                            System.Console.WriteLine("ERROR Soft.Update: " + ex.Message);
                        }
                    }
                }
                if (upd) //   Есть обновления - нужно перезаписать json
                {
                    await RemakeJson("SoftList.Update"); //   перезаписываем файл для новых клиентов
                }
            }
            finally
            {
                updateSemaphore.Release();
            }
            return (upd, goodNews, errors);
        }


        /// <summary>
        /// Overwrites destPath with the content of newVersionFile and returns success or the
        /// exception message instead of throwing. FileMode.Create empties or creates the
        /// destination before the source is opened, so an unreadable source leaves the destination
        /// empty; Update restores it from the backup. The outer catch covers failures opening
        /// destPath itself.
        /// </summary>
        private async Task<(bool success, string result)> UpdateFile(FileInfo newVersionFile, string destPath)
        {
            try
            {
                FileStream fs = new(destPath, FileMode.Create);
                {
                    try
                    {
                        using (var readFileStream = File.OpenRead(newVersionFile.FullName))
                        {
                            await readFileStream.CopyToAsync(fs);
                            return (true, string.Empty);
                        }
                    }
                    catch (Exception e)
                    {
                        return (false, e.Message);
                    }
                    finally
                    {
                        // The destination stream is disposed on every path once opened, which
                        // flushes the copied bytes before Update renames or deletes files.
                        if (fs != null)
                            await fs.DisposeAsync();
                    }

                }
            }
            catch (Exception ex)
            {
                return (false, ex.Message);
            }
        }


        /// <summary>
        /// Reconciles the shared list with download.json and the files under the download folder.
        /// Controller callers reuse a list loaded within the last 180 minutes (loaded at 10:00, a
        /// call at 12:00 returns at once, a call at 13:30 reloads) and only reload the JSON. Other
        /// callers also check the files on disk, recover or add entries, and create the folder when
        /// missing. The method ends with _soft non-null and the timestamp refreshed.
        /// </summary>
        private async Task GetFiles(bool controller, bool readLocalCopy = false)
        {
            if (_soft != null)
            {
                if (controller && _softTime > DateTime.Now.AddMinutes(-180))
                    return;
            }
            string downloadFolder = Path.Combine(CommonData.WebRootPath, "download");
            string capt = "Soft.GetFiles" + (controller ? "(controller)" : "") + ": ";

            if (!controller && !System.IO.Directory.Exists(downloadFolder))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(downloadFolder);
                }
                catch { }
            }
            if (System.IO.Directory.Exists(downloadFolder))
            {
                List<Soft> softLocal = null;
                bool jsonUnreadable = false;
                // The local copy is read before jsonSemaphore is taken. It is only used to restore
                // descriptions for files missing from download.json.
                if (readLocalCopy)
                {
                    softLocal = GetLocalSoft(downloadFolder);
                }
                try
                {
                    System.IO.DirectoryInfo dir = new DirectoryInfo(downloadFolder);
                    List<FileVersion> allFiles = dir.AllFiles();
                    // Only files with these extensions are catalogued. Contains uses ordinal
                    // comparison, so '.MSI' does not match.
                    string[] extensions = { ".msi", ".msp", ".exe", ".vbs", ".ps1", ".deb", ".rpm", ".altrpm" };
                    await jsonSemaphore.WaitAsync();
                    try
                    {
                        #region download.json
                        var jsonPath = Path.Combine(downloadFolder, "download.json");
                        if (File.Exists(jsonPath))
                        {
                            string downloadJson = File.ReadAllText(jsonPath);
                            try
                            {
                                // On a parse failure the assignment never happens, so _soft keeps
                                // any list from an earlier load. jsonUnreadable then stops the
                                // rewrite at the end, so the unreadable file is not overwritten.
                                _soft = JsonSerializer.Deserialize<List<Soft>>(downloadJson, CommonSerializeOptions.Get());
                                _softTime=DateTime.Now;
                                if(_soft!=null)
                                {
                                    int stableCnt = _soft.Where(f => f.Stable).Count();
                                    int noStableCnt = _soft.Where(f => !f.Stable).Count();
                                    int lostDescCnt = _soft.Where(f => f.Description.Empty()).Count();
                                    CommonData.LogWarning($"{capt}Файл download содержит описание {stableCnt} stable и {noStableCnt} nonstable-файлов. Потеряны описания: {lostDescCnt}");
                                    string sRpt = capt+ "Вот что в download.json: ";
                                    foreach(var sft in _soft)
                                        sRpt+= $"\n{sft.FullRelativeName}({sft.Description})";
                                    CommonData.LogWarning(sRpt);
                                }
                            }    
                            catch { jsonUnreadable = true; }
                        }
                        else
                        {
                            CommonData.LogError(capt+ "Не найден файл-дескриптор хранилища download.json!");
                        }
                        #endregion
                        // A missing or unparsable JSON leaves an empty list, which the scan below
                        // can then fill from disk.
                        if (_soft == null)
                        {
                            _soft=new List<Soft>();
                            CommonData.LogError(capt+ "Не удалось получить список пакетов хранилища из файла download.json!");
                        }
                        if (!controller)
                        {
                            #region (не через контроллер - автоматически) Сохранение списка файлов и их параметров в json
                            #region Второй список для записи
                            // Marks every loaded entry whose file is gone. These entries are
                            // matched against renamed files below and removed in the finally block
                            // if still unmatched.
                            _soft.ForEach(sft =>
                            {
                                sft.Saved=true;
                                string fileName=Path.Combine(downloadFolder, sft.RelativePath, sft.FileName);
                                if(!File.Exists(fileName))
                                {
                                    sft.NotFound = true;
                                    CommonData.LogWarning($"{capt}Не найден файл {fileName}, информация о котором содержится в download.json ({sft.Description})");
                                }                                
                            });

                            allFiles?.ForEach(fv =>
                            {
                                if (extensions.Contains(fv.file.Extension))
                                {
                                    string foundFileRelativeName = Path.GetRelativePath(downloadFolder, fv.file.FullName);
                                    string foundFileRelativePath = Path.GetDirectoryName(foundFileRelativeName) ?? "";
                                    // Skipping names containing 'backup' keeps Update's temporary
                                    // copies out of the catalogue.
                                    if (!foundFileRelativeName.Contains("backup", ignoreCase) )   //   Не ищем информацию в архиве!!!
                                    {
                                        if (!_soft.Any(sft => sft.FullRelativeName.Equals(foundFileRelativeName, ignoreCase)))
                                        {
                                            CommonData.LogWarning(capt + "Не найдена инф. о файле хранилища " + foundFileRelativeName + " в download.json");
                                            bool needToAdd = true;
                                            // An unlisted file that downloadLocal.json still knows
                                            // gets a new entry built from disk data, carrying over
                                            // the old description.
                                            if (readLocalCopy)
                                            {//работа совместно с локальной копией
                                                var existSoft = softLocal?.Find(sft => sft.FullRelativeName.Equals(foundFileRelativeName, ignoreCase));
                                                if(existSoft != null)
                                                {
                                                    needToAdd = false;

                                                    Soft newSoft = new Soft()
                                                    {
                                                        FileName = fv.file.Name,
                                                        RelativePath = foundFileRelativePath,
                                                        Stable = fv.stable,
                                                        Version = fv.version,
                                                        Saved = true
                                                    };
                                                    newSoft.Description = existSoft.Description;
                                                    CommonData.LogWarning($"{capt}Восстановлен в составе хранилища файл {newSoft.FullRelativeName} ({newSoft.Description})");
                                                    _soft.Add(newSoft);
                                                }    
                                            }
                                            if (needToAdd)
                                            {
                                                #region Может быть была переименована версия файла в хранилище, и при этом не отредактировано его описание?
                                                // A missing entry with the same clear name in the
                                                // same folder is taken to be this file under a new
                                                // version. That entry is repointed instead of adding
                                                // a new one, and the first match wins.
                                                var notSavedSofts = _soft.Where(sft => sft.NotFound);
                                                foreach (var softNotSaved in notSavedSofts)
                                                {
                                                    // Only the name is parsed here, with the entry's
                                                    // stored version as fallback, so the path prefix
                                                    // does not affect the result.
                                                    var sftnsVer = (new FileInfo(Path.Combine( CommonData.WebRootPath, softNotSaved.FullRelativeName))).Version(softNotSaved.Version);
                                                    if (sftnsVer.clearName.Equals(fv.clearName, ignoreCase) && softNotSaved.RelativePath.Equals(foundFileRelativePath,ignoreCase))
                                                    {
                                                        CommonData.LogWarning($"{capt}Версия файла хранилища {sftnsVer.clearName} отличается от описания {softNotSaved.Version?.ToString() ?? "null"} => описание изменено: {fv.version?.ToString() ?? "null"}");
                                                        softNotSaved.Version = fv.version;
                                                        softNotSaved.FileName = fv.file.Name;
                                                        softNotSaved.NotFound = false;
                                                        needToAdd = false;
                                                        break;
                                                    }
                                                }
                                                #endregion

                                                if (needToAdd)//  Нужно тоже добавить файл
                                                {
                                                    // A file with no known entry is added without a
                                                    // description.
                                                    Soft newSoft = new Soft()
                                                    {
                                                        FileName = fv.file.Name,
                                                        RelativePath = foundFileRelativePath,
                                                        Stable = fv.stable,
                                                        Version = fv.version,
                                                        Saved = true
                                                    };
                                                    CommonData.LogWarning($"{capt}Добавлен в состав хранилища файл {newSoft.FullRelativeName} ({newSoft.Description})");
                                                    _soft.Add(newSoft);  
                                                }
                                            }
                                        }
                                    }
                                }
                            });
                            #endregion
                            #endregion
                        }
                    }
                    finally
                    {
                        // Runs even after an exception, so entries still flagged NotFound are
                        // dropped before the lock is released. Renamed entries were already
                        // cleared above.
                        _soft?.RemoveAll(sft => sft.NotFound);
                        jsonSemaphore.Release();
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogError(capt+ " error: " + ex.Message);
                }
                // Called only after jsonSemaphore was released, because RemakeJson waits on it. It
                // also runs after a caught error and writes whatever _soft then holds, unless
                // download.json could not be parsed.
                if (!jsonUnreadable)
                    await RemakeJson("GetFiles");
            }
            else
            {
                CommonData.LogError("SoftList.GetFiles error: папка не найдена: " + downloadFolder);
            }
            // Covers the missing-folder branch, so soft is never null after this method.
            if (_soft == null)
            {
                _soft = new List<Soft>();
            }
            _softTime=DateTime.Now;
        }
        /// <summary>
        /// Loads downloadLocal.json and keeps only entries whose files still exist. It always
        /// returns a list: a missing file, a parse failure or a null result gives an empty one. It
        /// runs without jsonSemaphore.
        /// </summary>
        private List<Soft> GetLocalSoft(string downloadFolder)
        {
            List<Soft> softLocal=new List<Soft>();
            string capt = "Soft.GetLocalSoft: ";
            try
            {            
                var localPath = Path.Combine(CommonData.WebRootPath, "download", "downloadLocal.json");
                if (File.Exists(localPath))
                {
                    string downloadJson = File.ReadAllText(localPath);
                    try
                    {
                        softLocal = JsonSerializer.Deserialize<List<Soft>>(downloadJson, CommonSerializeOptions.Get());
                        if(softLocal!=null)
                        {
                            int stableCnt = softLocal.Where(f => f.Stable).Count();
                            int noStableCnt = softLocal.Where(f => !f.Stable).Count();
                            int lostDescCnt = softLocal.Where(f => f.Description.Empty()).Count();
                            CommonData.LogWarning($"{capt}Файл downloadLocal содержит описание {stableCnt} stable и {noStableCnt} nonstable-файлов. Потеряны описания: {lostDescCnt}");
                            string sRpt = capt+ "Вот что в downloadLocal.json: ";
                            foreach(var sft in softLocal)
                                sRpt+= $"\n{sft.FullRelativeName}({sft.Description})";
                            CommonData.LogWarning(sRpt);
                        }
                    }
                    catch { }
                }
                else
                {
                    CommonData.LogError(capt+ "Не найден файл-дескриптор хранилища downloadLocal.json!");
                }
                if (softLocal == null)
                {
                    softLocal = new List<Soft>();
                    CommonData.LogWarning(capt+ "Файл downloadLocal.json не найден и будет создан.");
                }
                foreach(var sft in softLocal)
                {
                    sft.Saved=true;
                    string fileName=Path.Combine(downloadFolder, sft.RelativePath, sft.FileName);
                    if(!File.Exists(fileName))
                    {
                        sft.NotFound = true;
                        CommonData.LogWarning($"{capt}Не найден файл {fileName}, информация о котором содержится в downloadLocal.json ({sft.Description})");
                    }                                
                }
            }
            catch (Exception ex)
            {
                CommonData.LogError(capt+ " error: " + ex.Message);
            }
            finally
            {
                softLocal?.RemoveAll(sft => sft.NotFound);
            }
            return softLocal;
        }
    }
}
