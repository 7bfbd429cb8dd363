/*
 * Builds and keeps a table of Windows repositories, folder-based and web-service-based, keyed by
 * the Id of their repository settings, and answers queries about their contents. The table is
 * built in WithSettings when the application raises its started event, and kept in step afterwards
 * by workspace add, update and remove events routed through Add and UpdateRepo. Each repository's
 * own events are re-raised by this service, so listeners subscribe here rather than to each
 * repository. Most queries look only at the repositories UsedRepos returns, which are saved, in
 * use, not removed and enabled. GetData and the item-based GetAutoHotFixes share readSemaphore, so
 * they never run at the same time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.RepoSettings;
using Welletec.GARVANEX.WinRepo;

namespace Welletec.GARVANEX.Console.Data
{
    public class WinRepositoryService : RepoService
    {
        #region Поля и свойства и Конструкторы

        /// <summary>
        /// Keyed by RepositorySettings.Id, which is also the repository's Id; the lookups below
        /// still scan Values and match on r.Id.
        /// </summary>
        public ConcurrentDictionary<int, WindowsRepo> Repos { get; set; } = [];

        public WinRepositoryService(RepositorySettingsService repoService, ILoggerFactory _loggerFactory)
            : base(repoService, _loggerFactory)
        {
            logger = loggerFactory?.CreateLogger<WinRepositoryService>();
            // Loading waits for the application's started event, so Repos stays empty and Ready
            // stays unset until then.
            CommonData.StartedNotify += OnAppStarted;
        }

        private async void OnAppStarted(object sender, EventArgs eargs)
        {
            // Passing true makes WithSettings check every folder location, connect every web
            // service with full reading, and send the final update notification.
            await WithSettings(true);
        }

        #endregion

        #region Методы

        /// <summary>
        /// Workspace events carry the repository Id as an int in DataEventArgs.EventData; the
        /// handlers ignore any other payload.
        /// </summary>
        public void WorkSpaceSubscribe(WorkSpace workSpace)
        {
            workSpace.RepoRemovedNotify += OnWorkSpaceRepoRemovedNotify;
            workSpace.RepoAddNotify += OnWorkSpaceRepoAddNotify;
            workSpace.RepoUpdatedNotify += OnWorkSpaceRepoUpdatedNotify;
        }

        private void OnWorkSpaceRepoRemovedNotify(object sender, EventArgs eArgs)
        {
            // A missing DataEventArgs, or EventData that isn't an int, gives null, and the handler
            // then does nothing.
            int? repoId = (eArgs as DataEventArgs)?.EventData switch
            {
                int id => id,
                _ => null,
            };
            if (repoId != null)
            {
                var repo = Repos.Values.ToList().Find(r => r.Id == repoId);
                if (repo != null)
                {
                    // Only the settings are told to remove themselves; the entry stays in Repos,
                    // and UsedRepos leaves it out once its Removed flag is set.
                    repo.settings.Remove();
                }
            }
        }

        private async void OnWorkSpaceRepoAddNotify(object sender, EventArgs eArgs)
        {
            int? repoId = (eArgs as DataEventArgs)?.EventData switch
            {
                int id => id,
                _ => null,
            };
            if (repoId != null)
            {
                var repo = Repos.Values.ToList().Find(r => r.Id == repoId);
                // Only an Id that has no repository yet gets one, so a second add event for the
                // same Id does nothing.
                if (repo == null)
                {
                    var settings = repoSettingsService?.ReposSettings.Values.ToList()
                        .Find(r => r.Id == repoId);
                    if (settings != null)
                    {
                        // Settings of any other type are skipped, so this service only ever holds
                        // folder and web-service repositories.
                        switch (settings)
                        {
                            case WinRepositoryFolderSettings:
                            case WinRepositoryWebServiceSettings:
                                await Add(settings);
                                break;
                        }
                    }
                }
            }
        }

        private async void OnWorkSpaceRepoUpdatedNotify(object sender, EventArgs eArgs)
        {
            int? repoId = (eArgs as DataEventArgs)?.EventData switch
            {
                int id => id,
                _ => null,
            };
            if (repoId != null)
            {
                var repo = Repos.Values.ToList().Find(r => r.Id == repoId);
                // The mirror of the add handler: only an Id that already has a repository is
                // refreshed, so an update event cannot create one.
                if (repo != null)
                {
                    var settings = repoSettingsService?.ReposSettings.Values.ToList()
                        .Find(r => r.Id == repoId);
                    if (settings != null && (settings is WinRepositoryFolderSettings || settings is WinRepositoryWebServiceSettings))
                    {
                        await UpdateRepo(settings);
                    }
                }
            }
        }
        /// <summary>
        /// Works on whatever repository has settings.Id and does nothing if there is none. The
        /// repository type and the settings type must match, folder with folder settings or web
        /// with web-service settings; any other pairing is skipped. Buf picks the action: when set,
        /// the repository reconnects with its current state (CheckupLocation or Connect), and the
        /// passed settings are not applied; when clear, the new settings are handed to
        /// UpdateSettings.
        /// </summary>
        public async Task UpdateRepo(RepositorySettings settings)
        {
            if (Repos != null && Repos.Count > 0)
            {
                var repo = Repos.Values.ToList().Find(r => r.Id == settings.Id);
                if (repo != null)
                {
                    if (repo is WinRepository winRepository && 
                        settings is WinRepositoryFolderSettings winRepoFolderSettings)
                    {
                        if (settings.Buf)
                        {
                            await winRepository.CheckupLocation($"WinRepoService.UpdateRepo(Reconnect {repo.Name} Id {repo.Id})");
                        }
                        else
                        {
                            await winRepository.UpdateSettings(winRepoFolderSettings, $"{nameof(WinRepositoryService)}.{nameof(UpdateRepo)}");
                        }
                    }
                    else if (repo is WebRepository winSrvRepo && 
                        settings is WinRepositoryWebServiceSettings webSrvRepoSettings)
                    {
                        if (settings.Buf)
                        {
                            await winSrvRepo.Connect($"WinRepoService.UpdateRepo(Reconnect {repo.Name} Id {repo.Id})");
                        }
                        else
                        {
                            await winSrvRepo.UpdateSettings(webSrvRepoSettings, $"{nameof(WinRepositoryService)}.{nameof(UpdateRepo)}");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Searches every repository, used or not, and returns null when the Id is unknown.
        /// </summary>
        public WindowsRepo GetRepo(int id)
        {
            return Repos.Values.ToList().Find(repo => repo.Id == id);
        }

        /// <summary>
        /// Matches on Id or on Name, among used repositories only, and returns the first hit in
        /// dictionary order; a different repository with the same name can win over the Id.
        /// </summary>
        public WindowsRepo GetRepoByIdName(string name, int id)
        {
            return UsedRepos().Find(repo => repo.Id == id || repo.Name == name);
        }

        public async Task<WindowsRepo> Add(RepositorySettings settings)
        {
            // The factory decides the concrete type from the settings; a null result, or a type
            // that is neither folder nor web, ends in a null return with nothing added.
            var winRepo = WindowsRepo.WithSettings(settings, loggerFactory);
            if (winRepo != null)
            {
                // Each repository's events are re-raised by this service with the repository
                // attached, so listeners need not know about single repositories.
                winRepo.RepoUpdateNotify += (object sender, EventArgs eArgs) =>
                {
                    RaiseUpdateNotify(this, winRepo, "RepoUpdateNotify");
                };
                winRepo.RepoEnabledChangedNotify += (object sender, EventArgs eArgs) =>
                {
                    RaiseRepoEnabledChangedNotify(this, winRepo);
                };
                winRepo.RepoEnabledDefinedNotify += (object sender, EventArgs eArgs) =>
                {
                    RaiseRepoEnabledDefinedNotify(this, winRepo);
                };
                winRepo.ReadFinishNotify += (object sender, EventArgs eArgs) =>
                {
                    RaiseRepoReadNotify(this, winRepo);
                };
                winRepo.RepoRemovedNotify += (object sender, EventArgs eArgs) =>
                {
                    RaiseRemoveNotify(this, winRepo);
                };
                if (winRepo is WinRepository winFolderRepo)
                {
                    // TryAdd keeps any entry already stored under this Id, but the new instance
                    // below is still refreshed, announced and returned.
                    Repos.TryAdd(settings.Id, winFolderRepo);
                    // Folder repositories are refreshed with true and web repositories with false,
                    // and the update notification is raised only after that refresh finishes.
                    await winFolderRepo.Update(true);
                    RaiseUpdateNotify(this, winFolderRepo, $"{nameof(WinRepositoryService)}.{nameof(Add)}");
                    return winFolderRepo;
                }
                else if (winRepo is WebRepository winSrvRepo)
                {
                    Repos.TryAdd(settings.Id, winSrvRepo);
                    await winSrvRepo.Update(false);
                    RaiseUpdateNotify(this, winSrvRepo, $"{nameof(WinRepositoryService)}.{nameof(Add)}");
                    return winSrvRepo;
                }
            }
            return null;
        }

        #endregion
        #region Методы
        public List<WindowsRepo> UsedRepos() => 
            Repos.Values.Where(r => r.Saved && r.Use && !r.Removed && r.Enabled == true).ToList();

        /// <summary>
        /// Reads the repositories one after another, each awaited before the next, then raises a
        /// single update with no repository attached. Holding readSemaphore keeps it from
        /// overlapping the item-based GetAutoHotFixes.
        /// </summary>
        public async Task GetData()
        {
            await readSemaphore.WaitAsync();
            try
            {
                foreach (var repo in UsedRepos())
                {
                    await repo.GetData(nameof(WinRepositoryService) + ".GetData(in cycle)");
                }
                RaiseUpdateNotify(this, null, $"{nameof(LinRepositoryService)}.GetData");
            }
            finally
            {
                readSemaphore.Release();
            }
        }

        /// <summary>
        /// Returns the first used repository whose ContainsFile reports a match, with the item it
        /// found; (null, null) if none does.
        /// </summary>
        public (WindowsRepo repo, StorageItem item) GetRepoItem(string shareFilePath, StorageItemType itemType)
        {
            foreach (var repo in UsedRepos())
            {
                var findRes = repo.ContainsFile(shareFilePath, itemType);
                if (findRes.Item1)
                {
                    return (repo, findRes.Item2);
                }
            }
            return (null, null);
        }

        /// <summary>
        /// Only web repositories can give automatic patches; folder repositories add nothing. Each
        /// repository's locker is held while its list is read, and with subRepoId 0 the filtering
        /// is left to MspAuto.
        /// </summary>
        public IEnumerable<StorageItem> GetAutoHotFixes(int subRepoId = 0)
        {
            var res = new List<StorageItem>();
            int reposCnt = Repos.Count();
            foreach (WindowsRepo repo in UsedRepos())
            {
                lock (repo.locker)
                {
                    if (repo is WebRepository webRepo)
                    {
                        res.AddRange(webRepo.MspAuto(subRepoId));
                    }                    
                }
            }

            return res;
        }

        /// <summary>
        /// Does not collect patches: the result holds the passed item itself, once per web
        /// repository where the folder is found. Each web repository gets up to two tries. If
        /// nothing has been found yet and SubRepoID &gt; 0, the repository is refreshed and checked
        /// again; otherwise the loop stops. Example: SubRepoID 3, the folder is missing on the
        /// first try, Update(true) runs, and the second try finds it and adds it.
        /// </summary>
        public async Task<IEnumerable<StorageItem>> GetAutoHotFixes(StorageItem storageItem)
        {
            await readSemaphore.WaitAsync();
            List<StorageItem> result = [];
            try
            {
                foreach (var repo in UsedRepos())
                {
                    try
                    {
                        if (repo is WebRepository webRepo)
                        {
                            // result is shared by all repositories, so once one repository has
                            // matched, each later repository stops after its first try instead of
                            // refreshing.
                            for (int tryNum = 0; tryNum < 2; tryNum++)
                            {
                                // Items of any other type are never added, but when SubRepoID > 0
                                // they still make each web repository refresh once.
                                if (storageItem.Type == StorageItemType.Folder)
                                {
                                    var findResult = webRepo.ContainsFile(storageItem.ShareFilePath, storageItem.Type, storageItem.SubRepoID);
                                    if (findResult.Item1)
                                    {
                                        result.Add(storageItem);
                                    }
                                }
                                if (result.Count == 0 && storageItem.SubRepoID > 0)
                                {
                                    await repo.Update(true);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            finally
            {
                readSemaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// Starts from Parent's children and adds the script items of the chosen repositories
        /// (repoId 0 means all). An empty filter keeps every child; otherwise names are matched as
        /// a case-insensitive substring. Building a HashSet drops duplicates, as StorageItem
        /// equality defines them.
        /// </summary>
        public HashSet<StorageItem> GetScripts(StorageItem Parent, int repoId = 0, string filter = "")
        {
            HashSet<StorageItem> result = [];

            if (Parent is not null)
            {
                if (Parent.Children != null && Parent.Children.Count() > 0)
                {
                    result = Parent.Children.Where(s => filter.Empty() || (!filter.Empty() && s.Name.Contains(filter, StringComparison.InvariantCultureIgnoreCase))).ToHashSet();
                }
            }

            foreach (var repo in UsedRepos())
            {
                if (repoId == 0 || (repoId != 0 && repoId == repo.Id))
                {
                    result = result.Concat(repo.ScriptItems(filter)).ToHashSet();
                }
            }
            return result;
        }

        /// <summary>
        /// Behaves the same as GetRepoByIdName, with the arguments in the same order.
        /// </summary>
        public WindowsRepo GetRepo(string name, int id)
        {
            return UsedRepos().Find(repo => repo.Id == id || repo.Name == name);
        }

        /// <summary>
        /// Unlike its sibling methods, this returns null rather than an empty set when no used
        /// repository matches repoId, so callers must check for null.
        /// </summary>
        public HashSet<StorageItem> MsiItems(int repoId = 0, string filter = "")
        {
            HashSet<StorageItem> result = null;
            foreach (var repo in UsedRepos())
            {
                if (repoId == 0 || (repoId != 0 && repoId == repo.Id))
                {
                    if (result == null)
                    {
                        result = repo.MsiItemsNoArchive(filter).ToHashSet();
                    }
                    else
                    {
                        result = result.Concat(repo.MsiItemsNoArchive(filter)).ToHashSet();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Combines the archive-free patch items of the matching used repositories; repoId 0 takes
        /// every used repository.
        /// </summary>
        public HashSet<StorageItem> MspItems(int repoId = 0, string filter = "")
        {
            HashSet<StorageItem> result = [];
            foreach (var repo in UsedRepos())
            {
                if (repoId == 0 || (repoId != 0 && repoId == repo.Id))
                {
                    result = result.Concat(repo.MspItemsNoArchive(filter)).ToHashSet();
                }
            }
            return result;
        }

        /// <summary>
        /// Combines the archive-free script items in the same way; the result is an empty set when
        /// nothing matches.
        /// </summary>
        public HashSet<StorageItem> ScriptItems(int repoId = 0, string filter = "")
        {
            HashSet<StorageItem> result = [];
            foreach (var repo in UsedRepos())
            {
                if (repoId == 0 || (repoId != 0 && repoId == repo.Id))
                {
                    result = result.Concat(repo.ScriptItemsNoArchive(filter)).ToHashSet();
                }
            }
            return result;
        }

        /// <summary>
        /// Combines the archive-free executable items in the same way; the result is an empty set
        /// when nothing matches.
        /// </summary>
        public HashSet<StorageItem> ExeItems(int repoId = 0, string filter = "")
        {
            HashSet<StorageItem> result = [];
            foreach (var repo in UsedRepos())
            {
                if (repoId == 0 || (repoId != 0 && repoId == repo.Id))
                {
                    result = result.Concat(repo.ExeItemsNoArchive(filter)).ToHashSet();
                }
            }
            return result;
        }

        /// <summary>
        /// Counts always cover every used repository; there is no repoId filter as the item methods
        /// have.
        /// </summary>
        public int GetMsiCount()
        {
            var res = 0;
            foreach (var repo in UsedRepos())
            {
                res += repo.GetMsiCount();
            }
            return res;
        }

        public int GetMspCount()
        {
            var res = 0;
            foreach (var repo in UsedRepos())
            {
                res += repo.GetMspCount();
            }
            return res;
        }

        public int GetScriptCount()
        {
            var res = 0;
            foreach (var repo in UsedRepos())
            {
                res += repo.GetScriptCount();
            }
            return res;
        }

        public int GetExeCount()
        {
            var res = 0;
            foreach (var repo in UsedRepos())
            {
                res += repo.GetExeCount();
            }
            return res;
        }

        public bool FullReady
        {
            get
            {
                if (!Ready) return false;

                // True only when Ready is set, every used repo knows whether it is enabled, and every
                // enabled one has provided its data.
                foreach (var repo in Repos.Values.Where(r => r.Saved && r.Use && !r.Removed))
                {
                    if (repo.Enabled is null)
                    {
                        return false;
                    }
                    else if ((bool)repo.Enabled)
                    {
                        if (repo is WindowsRepo localRepo)
                        {
                            if (!localRepo.DataIsProvided)
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the first used web repository whose settings carry this RepoKey, or null; a web
        /// repository whose Settings are of another type is skipped.
        /// </summary>
        public WebRepository GetWebRepo(string repoKey)
        {
            foreach (var repo in UsedRepos())
            {
                if (repo is WebRepository webRepo)
                {
                    if (repo.Settings is WinRepositoryWebServiceSettings settings)
                    {
                        if (settings.RepoKey == repoKey)
                        {
                            return webRepo;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The refresh is started and not awaited, so true only means a used repository with this
        /// Id exists, not that its refresh has finished or succeeded.
        /// </summary>
        public bool UpdateRepoData(int repoId)
        {
            var repo = UsedRepos().Find(repo => repo.Id == repoId);
            if (repo != null)
            {
                repo.Update(true);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Does nothing unless the settings service exists, its database is enabled and it has a
        /// settings collection; otherwise Repos and Ready stay as they were. Otherwise it clears
        /// Repos and rebuilds it from every folder and web-service setting, ignoring other setting
        /// types.
        /// </summary>
        public async Task WithSettings(bool readAllData = false)
        {
            if (repoSettingsService != null && repoSettingsService.dbEnabled && repoSettingsService.ReposSettings is not null)
            {
                // From here until the loop ends, readers see an empty or partly filled table, and
                // Ready stays at whatever value it had before.
                Repos.Clear();

                foreach (var s in repoSettingsService.ReposSettings)
                {
                    RepositorySettings stgs = s.Value;
                    if (stgs is WinRepositoryFolderSettings winRepoSettings)
                    {
                        var winRepo = new WinRepository(winRepoSettings, loggerFactory);
                        winRepo.RepoUpdateNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseUpdateNotify(this, winRepo, nameof(winRepo.RepoUpdateNotify));
                        };
                        winRepo.RepoEnabledChangedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoEnabledChangedNotify(this, winRepo);
                        };
                        winRepo.RepoEnabledDefinedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoEnabledDefinedNotify(this, winRepo);
                        };
                        winRepo.ReadFinishNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoReadNotify(this, winRepo);
                        };
                        winRepo.RepoRemovedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRemoveNotify(this, winRepo);
                        };
                        // Folder repositories check their location only on a full read; without it
                        // they are stored without any access to the folder.
                        if (readAllData) {
                            await winRepo.CheckupLocation($"WinRepoService.{nameof(WithSettings)}(cycle) {winRepo.Name} Id {winRepo.Id}");
                        }
                        Repos.TryAdd(winRepoSettings.Id, winRepo);
                    }
                    else if (stgs is WinRepositoryWebServiceSettings winSrvRepoSettings)
                    {
                        var webRepo = new WebRepository(winSrvRepoSettings, loggerFactory);
                        webRepo.RepoUpdateNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseUpdateNotify(this, webRepo, nameof(webRepo.RepoUpdateNotify));
                        };
                        webRepo.RepoEnabledChangedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoEnabledChangedNotify(this, webRepo);
                        };
                        webRepo.RepoEnabledDefinedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoEnabledDefinedNotify(this, webRepo);
                        };
                        webRepo.ReadFinishNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRepoReadNotify(this, webRepo);
                        };
                        webRepo.RepoRemovedNotify += (object sender, EventArgs eArgs) =>
                        {
                            RaiseRemoveNotify(this, webRepo);
                        };
                        webRepo.OverwriteSettingsRequiredNotify += (object sender, EventArgs eArgs) =>
                        {
                            // Unlike the other forwarded events, this one passes on the
                            // repository's own sender and event arguments unchanged.
                            RaiseOverwriteSettingsRequiredNotify(sender, eArgs);
                        };
                        // Web repositories always connect, and readAllData only sets how much is
                        // read. The entry is added only after the await, so each repository
                        // appears in Repos only once its connection attempt has finished.
                        await webRepo.Connect($"WinRepoService.{nameof(WithSettings)}(cycle)  {webRepo.Name} Id {webRepo.Id}", readAllData);
                        Repos.TryAdd(winSrvRepoSettings.Id, webRepo);
                    }
                }

                // Ready is set only after every repository has been handled one by one, and
                // FullReady depends on it.
                Ready = true;
                if (readAllData)
                {
                    RaiseUpdateNotify(this, null, $"WinRepoService.{nameof(WithSettings)}(START)");
                }
            }
        }
        #endregion
    }
}
