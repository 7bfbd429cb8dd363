/*
 * Implements a repository backed by a Windows share or a mounted folder. The folder settings hold
 * the path and the enabled and write state, and a storage container model built from those
 * settings holds the MSI, MSP, executable, script and registry item collections that this class
 * refreshes, filters and serves. Update and Connect first re-check the enabled state, then GetData
 * reloads the model under the read semaphore and sets DataIsProvided. CheckupLocation runs after a
 * settings change: it maps the network drive, checks that the folder exists, mounts it on Linux
 * when needed and reports a status on RepoFolder.iPath. Script text and file streams are read
 * straight from disk, and a rewritten path is tried when the stored path is not found.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Npgsql;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Security.Cryptography;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo.Storage;

namespace Welletec.GARVANEX.WinRepo
{
    /// <summary>
    /// The model is built only when the settings are WinRepositoryFolderSettings. With any other
    /// settings, model stays null, and Settings, Id, Name and the item getters all read through it.
    /// </summary>
    public class WinRepository : WindowsRepo
    {
        /// <summary>
        /// Holds both the folder settings (_winRepoSettings) and the item collections.
        /// UpdateSettings replaces it as a whole, which drops any items loaded before.
        /// </summary>
        private StorageContainerModel model;

        public override PackageFileType PackageFileType { get; } = PackageFileType.Zip;

        public override WinRepositoryFolderSettings Settings
        {
            get
            {
                return model._winRepoSettings;
            }
        }
        /// <summary>
        /// Shared empty set returned by GetScripts, so every caller that gets it receives the same
        /// instance and must not add to it.
        /// </summary>
        private HashSet<StorageItem> EmptyRet = new HashSet<StorageItem>();

        public WinRepository(RepoSettings.RepositorySettings settings, ILoggerFactory? loggerFactory) : base(settings)
        {
            // The logger stays null when no factory is given, which is why every log call below
            // uses the null-conditional operator.
            logger = loggerFactory?.CreateLogger<WinRepository>();
            if (settings is RepoSettings.WinRepositoryFolderSettings winSettings)
            {
                model = new StorageContainerModel(winSettings, this);
                // A change of enabled state runs OnEnabledChanged, which reloads data when the
                // repository becomes enabled.
                RepoEnabledChangedNotify += (object? sender, EventArgs eArgs) => { OnEnabledChanged(sender, eArgs); };
            }
        }

        /// <summary>
        /// Asks the settings to recheck availability only when the repository is not yet enabled or
        /// when force is set; an enabled repository returns its current value without a recheck.
        /// Enabled is read again after the call rather than taken from its result. When it ends up
        /// false, DataIsProvided is cleared so that ContainsAnyData loads again later.
        /// </summary>
        public override async Task<bool?> GetEnabled(string requestSource, bool force = false, CancellationToken ct = default)
        {
            if (!Enabled.GetValueOrDefault() || force)
            {
                await Settings.GetEnabled(requestSource, force, ct);
                if (!Enabled.GetValueOrDefault())
                    DataIsProvided = false;
            }
            return Enabled;
        }

        public string ResourcePath => Settings.ResourcePath;

        /// <summary>
        /// Re-checks the enabled state only when the repository is disabled or force is set, and
        /// checks write access only if that recheck leaves it enabled. Data is then reloaded
        /// whenever the repository is enabled, forced or not, and AutoTaskChecked is reset after
        /// each reload.
        /// </summary>
        public override async Task Update(bool force = false, int subRepoId = 0, CancellationToken ct = default)
        {
            if (!Enabled.GetValueOrDefault() || force )
            {
                await GetEnabled("WinRepo.Update", force, ct);
                if (Enabled.GetValueOrDefault())
                    await GetWriteEnabled();
            }
            if (Enabled.GetValueOrDefault())
            {
                await GetData("WinRepo.Update", force, ct);
                AutoTaskChecked = false;
            }
        }

        public override async Task Connect(string source, bool force = false, CancellationToken ct = default)
        {
            // Connecting is just an update of the whole repository, sub-repository 0.
            await Update(force, 0, ct);    
        }

        public override async Task GetData(string requestSource, bool force = false, CancellationToken ct = default)
        {
            // The read semaphore lets only one GetData reload run at a time. Releasing it in
            // finally keeps it free even when model.Update throws or is cancelled.
            await this.readSemaphore.WaitAsync();
            try 
            { 
                // Nothing is loaded when the repository is not in use or not enabled, and
                // DataIsProvided then keeps its previous value.
                if (Use && Enabled.GetValueOrDefault())
                { 
                    RaiseReadStartNotify(this, EventArgs.Empty);

                    await model.Update(logger, $"WinRepo.GetData << {requestSource}", ct);
                    // These are set only after model.Update completes, so an exception leaves
                    // DataIsProvided and LastGetDataTime unchanged and skips the read-finish
                    // event.
                    DataIsProvided = true;
                    LastGetDataTime = DateTime.Now;

                    RaiseReadFinishNotify(this, EventArgs.Empty);
                } 
            }
            finally
            { this.readSemaphore.Release(); }
        }

        public override async void OnCheckupTimer()
        {
            //Каталог регулярно просматриваем
            await GetEnabled("WinRepo.OnCheckupTimer", true);
            // Data reloads only when at least GetDataMinInterval minutes have passed since the
            // last load. For example, with an interval of 5 and a last load 3 minutes ago, only
            // the forced enabled check runs. The checkup event is raised in both cases.
            if ((DateTime.Now.Subtract(LastGetDataTime)).TotalMinutes >= GetDataMinInterval )    
                await Update();           
            RaiseCheckupTimerNotify(this, EventArgs.Empty);
        }

        public MountedFolder RepoFolder => Settings.RepoFolder;

        public string ShareLocation => Settings.ShareLocation;
        public override string Path => Settings.Path;
        
        public string MountLocation => Settings.MountLocation;

        public bool HasMountData => RepoFolder.HasMountData;

        /// <summary>
        /// Settings of any other type are ignored. Base settings are applied first, then a fresh
        /// model is built, and CheckupLocation revalidates the folder before listeners are
        /// notified. The base call always gets force true, whatever argument was passed.
        /// </summary>
        public override async Task UpdateSettings(RepositorySettings settings, string source, bool force = true)
        {
            if (settings is WinRepositoryFolderSettings winSettings)
            {
                
                await base.UpdateSettings(winSettings, source, true);
                model = new StorageContainerModel(winSettings, this);
                await CheckupLocation($"WinRepo({winSettings.Name}).UpdateSettings");    
                RaiseUpdateNotify(this, EventArgs.Empty);
            }
            
        }

        /// <summary>
        /// Returns true when the folder holds a .json file and at least one file whose name
        /// contains that file's base name and ends in one of the listed extensions. For setup.json
        /// the patterns tried are *setup*msi, *setup*msp and so on. Only this folder is searched,
        /// not its subfolders. Any IO error is logged and counts as false.
        /// </summary>
        private bool HasJsonPairs(DirectoryInfo dir )
        {
            try
            {
                var jsonfiles = dir.GetFiles("*.json");
                var extToFind = new string[] { "msi", "msp", "exe", "vbs", "ps1", "cmd", "bat", "sh" };
                if (jsonfiles != null && jsonfiles.Count() > 0)
                {
                    foreach (var f in jsonfiles)
                    {
                        // Strips the extension, so setup.json gives setup.
                        var justFileName = f.Name.Substring(0, f.Name.Length - f.Extension.Length);

                        foreach (var ext in extToFind)
                        {
                            var files = dir.GetFiles($"*{justFileName}*{ext}");
                            if ((files != null) && (files.Length > 0))
                                return true;
                        }
                    }
                }
            } 
            catch (Exception e) 
            { logger?.LogError($"WinRepo.HasJsonPairs error: {e.Message}"); }
            return false;
        }

        /// <summary>
        /// Scans the repository root and then each immediate subfolder, one level deep, for json
        /// and package pairs. It returns true on the first match. In every other case it returns
        /// null: an empty path, a disabled repository, a missing folder, no pairs found or an
        /// exception. It never returns false.
        /// </summary>
        public override async Task<bool?> RepoNoEmpty()
        {
            if (Path.Empty())
                return null;
            if (!Enabled.GetValueOrDefault())
                return null;
            try
            {
                // Item1 of the result tells whether the folder was found; only then is it opened
                // and scanned.
                var result = await CommonFunc.GetDirectoryExistsAsync(Path, 5);
                if (result.Item1)
                {
                    DirectoryInfo dir = new DirectoryInfo(Path);
                    if (HasJsonPairs(dir)) return true;

                    var subDirs = dir.GetDirectories("*");
                    if (subDirs != null && subDirs.Count() > 0)
                    {
                        foreach (var subDir in subDirs)
                        {
                            if (HasJsonPairs(subDir)) return true;
                        }
                    }
                }
            } 
            catch (Exception e) 
            {  logger?.LogError($"WinRepo.RepoNoEmpty error: {e.Message}"); }
            return null;
        }

        /// <summary>
        /// Finds an item by share path, ignoring case, in the collection that matches the item
        /// type; all five script kinds share ScriptItems. Any type not listed in the switch gives
        /// (false, null).
        /// </summary>
        public override (bool, StorageItem) ContainsFile(string shareFilePath, StorageItemType itemType, int subRepoId = 0) 
        {
            var comparison =  StringComparison.InvariantCultureIgnoreCase;
            StorageItem item = null;
            switch ( itemType )
            {
                case StorageItemType.MsiPackage:
                    item = model.MsiItems.Where(i => i.ShareFilePath.Equals(shareFilePath, comparison))?.FirstOrDefault();
                    break;
                case StorageItemType.MspPackage:
                    item = model.MspItems.Where(i => i.ShareFilePath.Equals(shareFilePath, comparison))?.FirstOrDefault();
                    break;
                case StorageItemType.Executable:
                    item = model.ExeItems.Where(i => i.ShareFilePath.Equals(shareFilePath, comparison))?.FirstOrDefault();
                    break;
                case StorageItemType.PsScript:
                case StorageItemType.CmdScript:
                case StorageItemType.BatScript:
                case StorageItemType.LinuxShell:
                case StorageItemType.VbsScript:
                    item = model.ScriptItems.Where(i => i.ShareFilePath.Equals(shareFilePath, comparison))?.FirstOrDefault();
                    break;
            }
            if (item != null)
                return new(true, item);
            return new(false, null);
        }
        /// <summary>
        /// Searches the same set that GetScripts builds for this parent, so a match can come from
        /// the parent's children or from the repository-wide scripts. A null parent searches only
        /// the repository scripts.
        /// </summary>
        public override StorageItem GetScript(StorageItem parent, string shareFilePath, int subRepoId = 0)
        {
            var itemes = GetScripts(parent);
            if (itemes is null) 
                return null; 
            return itemes.Where(i => i.ShareFilePath.Equals(shareFilePath, StringComparison.InvariantCultureIgnoreCase))?.FirstOrDefault();
        }

        /// <summary>
        /// With no parent, returns every repository script whose name matches the filter. With a
        /// parent, returns its children whose names contain the filter, ignoring case, and adds the
        /// repository scripts when Use is set. The result is a HashSet, so an item present in both
        /// sources appears once under the item's equality. An empty filter keeps everything.
        /// </summary>
        public override HashSet<StorageItem> GetScripts(StorageItem? Parent, string filter = "")
        {
            if (this.model?.ScriptItems == null)
                return EmptyRet;
            if (Parent == null)
                return ScriptItems(filter).ToHashSet();

            HashSet<StorageItem> ret = new();
            if (Parent != null && Parent.Children != null && Parent.Children.Count() > 0)
                ret = Parent.Children.Where(s => 
                            filter.Empty() || 
                            (!filter.Empty() && s.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase))
                        )?.ToHashSet() ?? EmptyRet;

            if (Use)
                ret = ret.Concat(ScriptItems(filter)).ToHashSet();
            return ret;
        }

        /// <summary>
        /// Works in two modes chosen by settings.Buf. When Buf is false, data is loaded on demand
        /// if not yet provided and the repository is enabled, and the answer is whether any of the
        /// five collections has items, or false when nothing was provided. When Buf is true, the
        /// model is not consulted: DataIsProvided is set, and the disk scan in RepoNoEmpty decides,
        /// giving true or null.
        /// </summary>
        public override async Task<bool?> ContainsAnyData()
        {
            if (!settings.Buf)
            {
                if (!DataIsProvided)
                {
                    if (Enabled.GetValueOrDefault())
                        await GetData("ContainsAnyData");
                }
                if (DataIsProvided)
                    return this.model.MsiItems.Count() > 0 || this.model.MspItems.Count() > 0 ||
                        this.model.ScriptItems.Count() > 0 || this.model.ExeItems.Count() > 0 || this.model.RegItems.Count() > 0;
            } 
            else
            {
                DataIsProvided = true;
                return await RepoNoEmpty();
            }
            return false;
        }

        /// <summary>
        /// Delegates to the folder settings held by the model and passes the result back unchanged.
        /// </summary>
        public override async Task<bool?> GetWriteEnabled()
        {
            var ret = await model._winRepoSettings.GetWriteEnabled();
            return ret;
        }

        /// <summary>
        /// Calls to this method are compiled only into DEBUG builds, because of the Conditional
        /// attribute.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void IsDebugCheck(ref bool isDebug)
        {
            isDebug = true;
        }
        private bool IsDebug()
        {
            return false;
        }

        /// <summary>
        /// Handler wired in the constructor. It logs the new state and reloads data only when the
        /// repository has switched to enabled.
        /// </summary>
        private async void OnEnabledChanged(object? sender, EventArgs eArgs )
        {
            string message = $"WinRepo({Name}) { (Enabled.GetValueOrDefault() ? "Enabled" : "TurnedOff")} NOW! WinRepo.OnEnabledChanged";
            logger?.LogInfo(message);
            if (Enabled.GetValueOrDefault())
                await GetData(message);
        }

        /// <summary>
        /// With no filter, the model's own collection is returned, so later model changes show
        /// through it. With a filter, a new collection is returned holding only items whose names
        /// contain the filter, ignoring case. The RegItems getter and the three getters after this
        /// one work the same way.
        /// </summary>
        public override ObservableCollection<StorageItem> MsiItems (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return this.model.MsiItems;
            return new (this.model.MsiItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }
        public override ObservableCollection<StorageItem> MspItems (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return this.model.MspItems;
            return new (this.model.MspItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }
        public override ObservableCollection<StorageItem> ScriptItems (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return this.model.ScriptItems;
            return new (this.model.ScriptItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }
        public override ObservableCollection<StorageItem> ExeItems (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return this.model.ExeItems;
            return new (this.model.ExeItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }
        public override ObservableCollection<StorageItem> RegItems (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return this.model.RegItems;
            return new (this.model.RegItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase)));
        }
        /// <summary>
        /// Unlike the plain getters, the archive-free getters always build a new collection that
        /// keeps only items with IsArchive false. When a filter is given, the name filter is
        /// applied as well. The four getters below follow the same pattern.
        /// </summary>
        public override ObservableCollection<StorageItem> MsiItemsNoArchive (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return new (this.model.MsiItems.Where(p => p.IsArchive == false));
            return new (this.model.MsiItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && p.IsArchive == false));
        }
        public override ObservableCollection<StorageItem> MspItemsNoArchive (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return new (this.model.MspItems.Where(p => p.IsArchive == false));
            return new (this.model.MspItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && p.IsArchive == false));
        }
        public override ObservableCollection<StorageItem> ScriptItemsNoArchive (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return new (this.model.ScriptItems.Where(p => p.IsArchive == false));
            return new (this.model.ScriptItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && p.IsArchive == false));
        }
        public override ObservableCollection<StorageItem> ExeItemsNoArchive (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return new (this.model.ExeItems.Where(p => p.IsArchive == false));
            return new (this.model.ExeItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && p.IsArchive == false));
        }
        public override ObservableCollection<StorageItem> RegItemsNoArchive (string filter = "")
        {
            if (string.IsNullOrEmpty(filter))
                return new (this.model.RegItems.Where(p => p.IsArchive == false));
            return new (this.model.RegItems.Where(p => p.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase) && p.IsArchive == false));
        }

        /// <summary>
        /// Identity and saved state come from the model's settings, so they change when
        /// UpdateSettings rebuilds the model.
        /// </summary>
        public override int Id => model._winRepoSettings.Id;
        public override string Name => model._winRepoSettings.Name;   
        public override bool Saved => model._winRepoSettings.Saved;      
        
        /// <summary>
        /// When the file is missing, the path is rewritten. On Windows, the first part of the path
        /// is replaced by ResourcePath. Elsewhere, and only when the folder is mounted, the
        /// RepoFolder.Path part is replaced by the mount path. In all other cases the path comes
        /// back unchanged, and the result is not checked for existence here.
        /// </summary>
        public string? GetJustfilePath(string path)
        {
            if (!File.Exists(path))
            {
                if (OperatingSystem.IsWindows())
                {
                    string resourcePath = ResourcePath;
                    CommonData.LogWarning($"Файл скрипта {path} не найден. Часть пути будет заменена на {resourcePath}");
                    path = CommonFunc.ReplaceFirstPath(path, resourcePath);
                }
                else
                {
                    if (RepoFolder.Mounted)
                    {
                        string newBase = RepoFolder.MountPath;
                        string current = RepoFolder.Path;
                        CommonData.LogWarning($"Файл скрипта {path} не найден. Часть пути {current} будет заменена на {newBase}");
                        path = CommonFunc.ReplacePathPart(path, current, newBase);
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Returns a tuple of success flag, text and error message. The path is tried as given and
        /// then as rewritten by GetJustfilePath. At most the first 500 lines are read, and a marker
        /// text is passed for the case where the script is cut off. A read error or a missing file
        /// gives false and a message.
        /// </summary>
        public override async Task<(bool, string, string)> GetScriptText(string path, string username, int subRepoId = 0)
        {
            CommonData.LogWarning($"Запрошен файл скрипта {path}");
            
            // Completes at once; the method has no other await.
            await Task.Delay(0);
            bool exists = File.Exists(path);
            if (!exists )
            {
                path = GetJustfilePath(path);
                exists = File.Exists(path);
            }
            if ( exists )
            {
                try
                {
                    var text = CommonFunc.ReadFirstLines(path, 500, "!!!!!Текст скрипта показан не полностью...");
                    return (true, text, "");
                } 
                catch (Exception e)
                {
                    CommonData.LogError($"GetScriptText: Ошибка чтения файла скрипта {path}: {e.Message}");
                    return (false, "", $"Ошибка чтения файла скрипта {path}: {e.Message}");
                }
            } else
            {
                CommonData.LogError($"GetScriptText: Файл не найден или недоступен: {path}");
                return (false, string.Empty, $"Файл не найден или недоступен: {path}");
            }
        }

        /// <summary>
        /// Uses the same two-step lookup as GetScriptText but returns an open read stream, which
        /// the caller owns and must dispose. On failure the stream is null and the third element
        /// holds the message.
        /// </summary>
        public override async Task<(bool, Stream, string)> GetFileStream(string path, int subRepoId = 0)
        {
            bool exists = File.Exists(path);
            if (!exists )
            {
                path = GetJustfilePath(path);
                exists = File.Exists(path);
            }
            if ( exists )
            {   
                string justFile = System.IO.Path.GetFileName(path);
                try
                {
                    FileStream result = File.OpenRead(path??"");
                    return (true, result, "");
                } 
                catch (Exception e)
                {
                    CommonData.LogError($"GetFileStream: Ошибка чтения файла скрипта {path}: {e.Message}");
                    return (false, null, e.Message);
                }
            } else
            {
                CommonData.LogError($"GetFileStream: Файл не найден или недоступен: {path}");
                return (false, null, $"Файл не найден или недоступен: {path}");
            }
        }

        /// <summary>
        /// Validates the folder and sets a status on RepoFolder.iPath. Enabled is set to false on
        /// each early failure. The checks run in this order: empty path, repository not in use,
        /// network drive mapping, folder existence, Linux auto-mount, enabled recheck, UNC
        /// requirement, then write access and content.
        /// </summary>
        public async Task CheckupLocation(string requestSource)
        {
            //Проверка каталога-репозитория. Вызывается при обновлении настроек.
            bool unix = OperatingSystem.IsLinux();
            if (string.IsNullOrEmpty(model._winRepoSettings.Path))
            {
                logger?.LogInfo("WinRepo.CheckupLocation: Путь не задан!");
                RepoFolder.iPath.LocationError("Путь не задан");
                Enabled = false;
                return;
            }    

            if (!Use )
            {
                RepoFolder.iPath.LocationNothing("Репозиторий отключен");
                Enabled = false;
                return;
            }
            
            logger?.LogInfo($"WinRepo.CheckupLocation({Path}) started << {requestSource} { (Settings.UseNeworkCredentials ? Settings.NetworkDriveMapped ? "NETWORK DRIVE MAPPED" : "NETWORK DRIVE IS NOT MAPPED": "")}");
            await this.Settings.RepoFolder.MapNetworkDrive($"WinRepo.CheckupLocation({Settings.Name} {Path})", 10, false);

            //Каталог есть
            (bool, string) pathExists = await CommonFunc.GetDirectoryExistsAsync(model._winRepoSettings.Path, 5);
            if (!pathExists.Item1)
            {
                logger?.LogInfo($"WinRepo.CheckupLocation: Путь не найден {model._winRepoSettings.Path}: {pathExists.Item2}");
                RepoFolder.iPath.LocationError(Settings.UseNeworkCredentials ? "Не удалось подключиться..." : "Путь не найден...");
                Enabled = false;
                return;
            } 
            else
            {
                logger?.LogInfo($"WinRepo.CheckupLocation: Путь найден {model._winRepoSettings.Path})");
                RepoFolder.iPath.LocationCheckup("Проверка репозитория...");
                
                // Auto-mount runs only on Linux for a folder configured as mounted, and only when
                // WaitMountPoint does not report success and mount data is present.
                if (unix && RepoFolder.Mounted)
                {
                    var mountResult = await RepoFolder.WaitMountPoint(true, $"WinRepo.CheckupLocation << {requestSource}");
                    if (!mountResult.Item1.GetValueOrDefault() && HasMountData)
                    { 
                        
                        logger?.LogInfo($"Выполняется автоматическое монтирование win-репо {Name} >> {RepoFolder.iPath} >> {RepoFolder.iMountPath}");
                        await model._winRepoSettings.MountShare($"WinRepo.CheckupLocation << {requestSource}");
                    }
                }

                await GetEnabled($"WinRepo.CheckupLocation << {requestSource}", true);
                if (Enabled.GetValueOrDefault())
                {
                    //Каталог репо доступен
                    if (CommonFunc.IsNetworkDirectory(model._winRepoSettings.Path) == false)
                    {
                        // A local, non-network path is rejected on Windows. On Linux it is
                        // accepted only when it is a mount point. This return leaves Enabled as it
                        // was.
                        if ((!unix) || (unix && RepoFolder.IsMountPoint == false))
                        {
                            RepoFolder.iPath.LocationError("Укажите путь в формате UNC (\\\\computer\\directory)");
                            return;
                        }
                    }
                    await GetWriteEnabled();
                    var containsAnyData = await ContainsAnyData();
                    // An empty repository still counts as success on Windows or on a real mount
                    // point. Only an empty folder on Linux that is not a mount point gets the
                    // not-connected warning.
                    if (containsAnyData.GetValueOrDefault()) //В репо есть файлы
                    {
                        RepoFolder.iPath.LocationSuccess("");
                    } 
                    else if (unix && !RepoFolder.IsMountPoint)
                    {
                        RepoFolder.iPath.LocationWarning("Сетевой ресурс не подключен");
                    }
                    else
                    {
                        RepoFolder.iPath.LocationSuccess("");
                    }
                }
                else
                {   
                    // The folder exists but the repository is not enabled, so the warning shown
                    // depends on whether the folder is a mount point.
                    if (RepoFolder.IsMountPoint)
                    {
                        RepoFolder.iPath.LocationWarning("Подключенный ресурс недоступен");
                    }
                    else
                    {
                        RepoFolder.iPath.LocationWarning("Сетевой ресурс не подключен");
                    }
                }
                
            }
        }

        /// <summary>
        /// Uses the model passed in, not necessarily the field. On success it starts a full reload
        /// without awaiting it. CA1416 is the platform-compatibility analyzer warning, suppressed
        /// around the archive call.
        /// </summary>
        private void MoveToArchive( StorageItem item, StorageContainerModel model)
        {
#pragma warning disable CA1416

            if (item.MoveToArchive(out string errMsg))
            {
                model?.Update(this.logger, "MoveToArchive");
            }
            else
                logger?.LogError($"WinRepository.MoveToArchive error {errMsg}");
#pragma warning restore CA1416
        }

        /// <summary>
        /// Restores the item and, on success, reloads the whole model. A failure is only logged.
        /// </summary>
        private async Task RemoveFromArchive(StorageItem item)
        {
            string errMsg = string.Empty;
            if ( item.RemoveMoveFromArchive(out errMsg))
                await this.model.Update(this.logger, "RemoveFromArchive"); 
            else
                logger?.LogError($"WinRepository.RemoveFromArchive error {errMsg}");
        }

        /// <summary>
        /// Returns a tuple of success flag and error message. On success with modelUpdate set, only
        /// the collection for the item's type is reloaded. Passing false leaves that reload to the
        /// caller.
        /// </summary>
        public async Task<(bool, String)> PushToArchive(StorageItem item, bool modelUpdate)
        {
            string errMsg = string.Empty;
            if (item.MoveToArchive(out errMsg))
            {
                if (modelUpdate)
                    await this.model.Update(item.Type); //у галереи отдельно 
                return (true, errMsg);
            }
            else
                logger?.LogError($"WinRepository.PushToArchive error {errMsg}");
            return (false, errMsg);
        }

        /// <summary>
        /// Mirror of PushToArchive: restores the item and optionally reloads only the collection
        /// for its type.
        /// </summary>
        public async Task< (bool, string) > PullFromArchive(StorageItem item, bool modelUpdate)
        {
            string errMsg = string.Empty;
            if (item.RemoveMoveFromArchive(out errMsg))
            {
                if (modelUpdate)
                    await this.model.Update(item.Type); //у галереи отдельно 
                return (true, errMsg);
            }
            else
                logger?.LogError($"WinRepository.PullFromArchive error {errMsg}");
            return (false, errMsg);
        }

        /// <summary>
        /// Reloads one collection type directly, without the read semaphore, DataIsProvided or the
        /// read events that GetData uses.
        /// </summary>
        public async Task Refresh(StorageItemType type )
        {
            await model.Update(type);
        }

        /// <summary>
        /// Full model reload that bypasses the semaphore and events used by GetData.
        /// </summary>
        private async Task Refresh()
        {
            await model.Update(logger, "Refresh");
        }
    }
}
