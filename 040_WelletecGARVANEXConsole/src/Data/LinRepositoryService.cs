/*
 * Keeps a registry of Linux package repositories (deb and rpm) keyed by settings Id, built from a
 * RepositorySettingsService, and answers queries over the repositories currently in use.
 * WithSettings creates the temp folders and clears the registry. It then builds one repository
 * object per non-removed deb or rpm settings entry, forwards that object's five events to this
 * service's Raise methods, connects it and stores it. The constructor starts WithSettings without
 * awaiting it. Workspace add, update and remove events reach the handlers attached by
 * WorkSpaceSubscribe, which look up settings by Id and call Add, UpdateRepo or settings.Remove.
 * The lookups, counts and source lists read from Repos, mostly through UsedRepos.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using Welletec.GARVANEX.LinRepo;
using Welletec.GARVANEX.RepoSettings;
using Microsoft.Extensions.Logging;
using MudBlazor;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Service for Linux repositories; connection state and packages live in each LinRepository,
    /// and this class only collects, filters and relays their events.
    /// </summary>
    public class LinRepositoryService : RepoService
    {
        public object locker = new object();
        /// <summary>
        /// Keyed by settings Id; TryAdd ignores a second entry with the same Id, so the first one
        /// stored is kept.
        /// </summary>
        public ConcurrentDictionary<int, LinRepository> Repos { get; set; } = new();
        /// <summary>
        /// Set by WithSettings; falls back to CommonData.TempPath when CreateCombinePath returns an
        /// empty path.
        /// </summary>
        public string TmpFolderRpm { get; private set; } = "";
        public string TmpFolderDeb { get; private set; } = "";
        /// <summary>
        /// Filled only by GetPackagesCount; stays zero until that method runs.
        /// </summary>
        public int DEBCount { get; set; } = 0;
        public int RPMCount { get; set; } = 0;
        /// <summary>
        /// A repository counts as used only when it is saved, in use, not removed and Enabled is
        /// true; a null Enabled (state not yet known) excludes it, like false. The result is lazy
        /// and re-reads Repos on each enumeration.
        /// </summary>
        public IEnumerable<LinRepository> UsedRepos()
        {
            return Repos.Values.Where(r => r.Saved && r.Use && !r.Removed && r.Enabled.GetValueOrDefault());
        }
        public LinRepository? GetRepo(int id)
        {
            // ToList takes a snapshot of the dictionary values, so the search is not disturbed by
            // concurrent adds; Find returns the first match or null.
            return Repos.Values.ToList().Find(r => r.Id == id);
        }

        /// <summary>
        /// Получить репозиторий по ИД или имени
        /// </summary>
        /// <param name="name">имя</param>
        /// <param name="id">ИД</param>
        public LinRepository? GetRepo(string name, int id)
        {
            // Matches on either Id or Name, so if one repository has the Id and another has the
            // name, whichever comes first in the snapshot is returned; dictionary value order is
            // not defined.
            return Repos.Values.ToList().Find(repo => repo.Id == id || repo.Name == name);
        }

        /// <summary>
        /// Получить репозитория по ИД или имени
        /// </summary>
        /// <param name="name">имя</param>
        /// <param name="id">ИД</param>
        public LinRepository? GetRepoByIdName(string name, int id)
        {
            // Same matching rule as GetRepo(name, id), including the either/or ambiguity.
            return Repos.Values.ToList().Find(repo => repo.Id == id || repo.Name == name);
        }

        /// <summary>
        /// Получить репозиторий / пакет
        /// </summary>
        /// <param name="packageName">имя пакета, точное имя из репозитория</param>
        /// <param name="packageFileType">тип файла</param>
        public (LinRepository? repository, IPackage? package) GetRepoItem(
                                                string packageName,
                                                PackageFileType packageFileType)
        {

            // Only used repositories of the requested file type are searched; the first one
            // holding a package whose name equals packageName (ordinal, case-sensitive) wins.
            foreach (var repo in UsedRepos())
            {
                if (repo.PackageFileType == packageFileType)
                {
                    var p = repo.packages.Find(p => p.Name.Equals(packageName));
                    if (p != null)
                    {
                        return (repo, p);
                    }
                }

            }

            // Returned as a pair of nulls when no used repository of that type has the package.
            return (null, null);
        }


        /// <summary>
        /// Получить sources
        /// </summary>
        /// <param name="packetType">тип</param>
        public List<string> GetSourcesList(PackageFileType packetType)
        {
            var ret = new List<string>();
            foreach (var repo in UsedRepos())
            {
                if (repo.Use && !repo.Removed)
                {
                    if (
                        packetType == PackageFileType.deb)
                    {
                        // A deb repository can add several sources: every SourceList entry marked
                        // Use with a non-empty Source. An rpm repository adds at most its single
                        // RepoSource.
                        var repoDeb = repo as LinDebRepository;
                        if (repoDeb != null)
                        {
                            repoDeb.Settings.SourceList.ForEach(
                                rsrc => { if (rsrc.Use) { var src = rsrc.Source; if (!string.IsNullOrEmpty(src)) { ret.Add(src); } } });
                        }
                        // Skips the rpm branch for deb requests even when the cast failed, so a
                        // deb request never yields rpm sources.
                        continue;
                    }
                    if (packetType == PackageFileType.rpm)
                    {
                        var repoRpm = repo as LinRpmRepository;
                        if (repoRpm != null)
                        {
                            var src = repoRpm.RepoSource;
                            if (!string.IsNullOrEmpty(src))
                                ret.Add(repoRpm.RepoSource);
                        }
                    }
                }
            }
            // Duplicates are not removed; two repositories with the same source yield it twice.
            return ret;
        }
        /// <summary>
        /// Получить key URLs
        /// </summary>
        /// <param name="packetType">тип</param>
        public IEnumerable<string> GetKeyURLsList(PackageFileType packetType)
        {
            var ret = new List<string>();
            // With an empty Repos the result is an empty list, not null.
            if (Repos != null && Repos.Count > 0)
            {
                foreach (var repo in UsedRepos())
                {
                    if (packetType == PackageFileType.deb)
                    {
                        if (repo is LinDebRepository repoDeb)
                        {
                            // One key URL per deb repository comes from its settings and one per
                            // rpm repository from KeySource; null or empty values are skipped.
                            var src = repoDeb.Settings.KeyURL;
                            if (!string.IsNullOrEmpty(src))
                                ret.Add(repoDeb.Settings.KeyURL);
                        }
                        continue;
                    }
                    if (packetType == PackageFileType.rpm)
                    {
                        if (repo is LinRpmRepository repoRpm)
                        {
                            var src = repoRpm.KeySource;
                            if (!string.IsNullOrEmpty(src))
                                ret.Add(repoRpm.KeySource);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Подсчитать количество пакетов deb и rpm во всех используемых репозиториях
        /// </summary>
        public void GetPackagesCount()
        {
            // Reset first so repeated calls recount instead of accumulating.
            DEBCount = 0;
            RPMCount = 0;
            if (Repos != null && Repos.Count > 0)
            {
                foreach (var repo in UsedRepos())
                {
                    // Repositories with a null package list are skipped. Aptly is a
                    // LinDebRepository and is counted as deb; any other subtype is counted in
                    // neither total.
                    if (repo.packages != null)
                        if (repo is LinDebRepository repoDeb)
                        {
                            DEBCount = DEBCount + (repo.packages?.Count() ?? 0);
                        }
                        else if (repo is LinRpmRepository repoRpm)
                        {
                            RPMCount = RPMCount + (repo.packages?.Count() ?? 0);
                        }
                }
            }
        }

        /// <summary>
        /// Формирует данные, которые не формируются в конструкторе
        /// </summary>
        public async Task GetPackages()
        {
            if (Repos != null && Repos.Count > 0)
            {
                foreach (var repo in UsedRepos())
                {
                    if (repo is LinDebRepository linDebRepo)
                    {
                        // Repositories are reloaded one after another; an exception stops the loop
                        // and the notification below is not raised.
                        await linDebRepo.GetPackages(true, default);
                    }
                    else
                    if (repo is LinRpmRepository linRpmRepo)
                    {
                        await linRpmRepo.GetPackages(true, default);
                    }
                }
            }
            // Raised once after all reloads, with no repository attached.
            RaiseUpdateNotify(this, null, "LineRepositoryService.GetPackages");
        }

        /// <summary>
        /// Репозиторий предоставил все данные
        /// </summary>
        public bool FullReady
        {
            get
            {
                // Ready is set at the end of WithSettings, so this stays false while the initial
                // build is still running.
                if (!Ready) return false;
                if (Repos != null && Repos.Count > 0)
                {
                    // Unlike UsedRepos, this includes repositories whose Enabled is null or false,
                    // so unresolved connections are seen.
                    foreach (var repo in Repos.Values.Where(r => r.Saved && r.Use && !r.Removed))
                    {
                        //не все репозитории подключены, попробуем позже
                        if (!repo.Enabled.HasValue)
                        {
                            // Enabled still null means the connection attempt has not reported
                            // yet.
                            return false;
                        }
                        // Disabled repositories (Enabled false) do not block readiness; only
                        // enabled ones must have provided their data.
                        if (repo.Enabled.GetValueOrDefault())
                        {
                            //подключен, но не все данные выгружены
                            if (!repo.DataIsProvided)
                            {
                                return false;
                            }
                        }
                    }
                }
                // Also true when Ready is set and Repos is empty.
                return true;
            }
        }

        public async Task WithSettings(bool readAllData = false)
        {
            (TmpFolderRpm, _) = await CommonFunc.CreateCombinePath(CommonData.TempPath, "rpm");
            if (TmpFolderRpm.Empty()) TmpFolderRpm = CommonData.TempPath;
            (TmpFolderDeb, _) = await CommonFunc.CreateCombinePath(CommonData.TempPath, "deb");
            if (TmpFolderDeb.Empty()) TmpFolderDeb = CommonData.TempPath;

            // Without a settings service, with the database disabled or with no settings, nothing
            // is rebuilt and Ready is left unchanged.
            if (repoSettingsService != null && repoSettingsService.dbEnabled && repoSettingsService.ReposSettings != null)
            {
                // Cleared before rebuilding and refilled one repository at a time, so concurrent
                // readers may see a partial set during the loop.
                Repos.Clear();
                foreach (var item in repoSettingsService.ReposSettings)
                {
                    RepositorySettings stgs = item.Value;
                    // Settings marked removed produce no repository object.
                    if (!stgs.Removed)
                    {
                        if (stgs is LinuxDebRepositorySettings linDebRepoSettings)
                        {
                            LinDebRepository linRepo;
                            //aptly или dpkg-scanpackages
                            if (linDebRepoSettings.Manageable)
                            {
                                linRepo = new Aptly(linDebRepoSettings, loggerFactory, TmpFolderDeb);
                            }
                            else
                            {
                                linRepo = new LinDebRepository(linDebRepoSettings, loggerFactory, TmpFolderDeb);
                            }

                            // Each handler captures linRepo and re-raises the event from this
                            // service with that repository attached, so subscribers only need to
                            // listen here.
                            linRepo.RepoUpdateNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseUpdateNotify(this, linRepo, "RepoUpdateNotify");
                            };

                            linRepo.RepoEnabledChangedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoEnabledChangedNotify(this, linRepo);
                            };
                            linRepo.RepoEnabledDefinedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoEnabledDefinedNotify(this, linRepo);
                            };

                            linRepo.ReadFinishNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoReadNotify(this, linRepo);
                            };

                            linRepo.RepoRemovedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                RaiseRemoveNotify(this, linRepo);
                            };
                            // Connect is awaited before TryAdd, so a repository appears in Repos
                            // only after its connection attempt returns.
                            await linRepo.Connect($"LinRepositoryService(deb).WithSettings(cycle) {linRepo.Name} Id {linRepo.Id}", readAllData);
                            Repos.TryAdd(linDebRepoSettings.Id, linRepo);
                        }
                        else
                        if (stgs is LinuxRpmRepositorySettings linRpmRepoSettings)
                        {
                            LinRpmRepository linRepo;
                            // Both branches build a LinRpmRepository; Manageable does not change
                            // the type for rpm.
                            if (linRpmRepoSettings.Manageable)
                            {
                                linRepo = new LinRpmRepository(linRpmRepoSettings, loggerFactory, TmpFolderRpm);
                            }
                            else
                            {
                                linRepo = new LinRpmRepository(linRpmRepoSettings, loggerFactory, TmpFolderRpm);
                            }
                            linRepo.RepoUpdateNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseUpdateNotify(this, linRepo, "RepoUpdateNotify");
                            };

                            linRepo.RepoEnabledChangedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoEnabledChangedNotify(this, linRepo);
                            };
                            linRepo.RepoEnabledDefinedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoEnabledDefinedNotify(this, linRepo);
                            };

                            linRepo.ReadFinishNotify += (object? sender, EventArgs eArgs) =>
                            {
                                // обрабатываем событие
                                RaiseRepoReadNotify(this, linRepo);
                            };

                            linRepo.RepoRemovedNotify += (object? sender, EventArgs eArgs) =>
                            {
                                RaiseRemoveNotify(this, linRepo);
                            };
                            // readAllData is passed through, so the initial build from the
                            // constructor reads everything.
                            await linRepo.Connect($"LinRepositoryService(rpm).WithSettings(cycle) {linRepo.Name} Id {linRepo.Id}", readAllData);
                            Repos.TryAdd(linRpmRepoSettings.Id, linRepo);
                        }
                    }
                }
                // Set even when no deb or rpm settings existed.
                Ready = true;
                if (readAllData)
                {
                    // The start notification is sent only for a full read.
                    RaiseUpdateNotify(this, null, "LinRepoService.WithSettings(START)");
                }
            }
        }

        public LinRepositoryService(RepositorySettingsService repoService, ILoggerFactory loggerFactory)
                                                    : base(repoService, loggerFactory)
        {

            logger = loggerFactory?.CreateLogger<LinRepositoryService>();
            // Not awaited: the constructor returns while folders and repositories are still being
            // set up, and Ready turns true only when the loop finishes.
            WithSettings(true);
        }

        /// <summary>
        /// Подписывает рабочее простронство на событие удаление репозитория
        /// </summary>
        /// <param name="workSpace"></param>
        public void WorkSpaceSubscribe(WorkSpace workSpace)
        {
            // Each call adds the three handlers again, so subscribing the same workspace twice
            // makes every event run twice.
            workSpace.RepoRemovedNotify += OnWorkSpaceRepoRemovedNotify;
            workSpace.RepoAddNotify += OnWorkSpaceRepoAddNotify;
            workSpace.RepoUpdatedNotify += OnWorkSpaceRepoUpdatedNotify;
        }

        /// <summary>
        /// Event data must be the integer repository Id; other payloads are ignored.
        /// </summary>
        private void OnWorkSpaceRepoRemovedNotify(object? sender, EventArgs eArgs)
        {
            //удаляем репозиторий и настройки
            if (eArgs is DataEventArgs args && args.EventData is int repoId)
            {
                LinRepository? r = Repos.Values.ToList().Find(r => r.Id == repoId);
                if (r != null)
                {
                    // The repository object stays in Repos here; only its settings receive the
                    // Remove call.
                    r.settings.Remove();
                }
            }
        }

        /// <summary>
        /// async void: an exception from Add is not returned to the event raiser.
        /// </summary>
        private async void OnWorkSpaceRepoAddNotify(object? sender, EventArgs eArgs)
        {
            //добавляем репозиторий
            if (eArgs is DataEventArgs args && args.EventData is int repoId)
            {
                //был ли репозиторий уже добавлен
                var r = Repos.Values.ToList().Find(r => r.Id == repoId);
                // Skips the add when a repository with this Id is already registered, so repeated
                // add events do not create duplicates.
                if (r == null)
                {
                    //репозитория нет, создаем
                    var s = repoSettingsService?.ReposSettings.Values.ToList().Find(r => r.Id == repoId);
                    if (s != null)
                    {
                        // Only deb and rpm settings are handled; other settings types are ignored
                        // by this service.
                        if (s is LinuxDebRepositorySettings || s is LinuxRpmRepositorySettings)
                        {
                            await Add(s);
                        }
                    }
                }
            }
        }

        private async void OnWorkSpaceRepoUpdatedNotify(object? sender, EventArgs eArgs)
        {
            //обновляем репозиторий
            if (eArgs is DataEventArgs args && args.EventData is int repoId)
            {
                //был ли репозиторий уже добавлен
                var r = Repos.Values.ToList().Find(r => r.Id == repoId);
                // Updates apply only to repositories already registered; an unknown Id is ignored.
                if (r != null)
                {
                    //репозиторий, обновляем
                    var s = repoSettingsService?.ReposSettings.Values.ToList().Find(r => r.Id == repoId);
                    if (s != null)
                    {
                        await UpdateRepo(s);
                    }
                }
            }
        }

        /// <summary>
        ///  Обновление репозитория после изменения настроек
        ///  или выполняет переподключение
        /// </summary>
        /// <param name="settings"></param>
        public async Task UpdateRepo(RepositorySettings settings)
        {
            if (Repos != null && Repos.Count > 0)
            {
                LinRepository? linRepo = Repos.Values.ToList().Find(r => r.Id == settings.Id);
                if (linRepo != null)
                {
                    if (linRepo is LinDebRepository linDebRepo &&
                        settings is LinuxDebRepositorySettings linDebRepoSettings)
                    {
                        // Buf true triggers a reconnect without a full read. Otherwise the new
                        // settings are applied in place. A repository whose type does not match
                        // the settings type is left untouched.
                        if (settings.Buf) //необходимо переподключиться
                            await linDebRepo.Connect($"LinRepositoryService.UpdateRepo(Reconnect LinDebRepository {linRepo.Name} Id {linRepo.Id}) ", false);
                        else
                            await linDebRepo.UpdateSettings(linDebRepoSettings, "LinRepositoryService.UpdateRepo", true);
                    }
                    else
                    if (linRepo is LinRpmRepository linRpmRepo &&
                        settings is LinuxRpmRepositorySettings linRpmRepoSettings)
                    {
                        if (settings.Buf) //необходимо переподключиться
                            await linRpmRepo.Connect($"LinRepositoryService.UpdateRepo(Reconnect LinRpmRepository {linRepo.Name} Id {linRepo.Id})", false);
                        else
                            await linRpmRepo.UpdateSettings(linRpmRepoSettings, "LinRepositoryService.UpdateRepo", true);
                    }
                }
            }
        }

        /// <summary>
        /// Добавить репозиторий в рабочее пространство
        /// </summary>
        /// <param name="settings"></param>
        public async Task Add(RepositorySettings settings)
        {
            // Picks the deb temp folder for deb settings and the rpm folder for anything else; a
            // null result means the settings type is not supported and nothing is added.
            LinRepository? linRepo = LinRepository.WithSettings(settings, loggerFactory, settings is LinuxDebRepositorySettings ? TmpFolderDeb : TmpFolderRpm);
            if (linRepo != null)
            {
                linRepo.RepoUpdateNotify += (object? sender, EventArgs eArgs) =>
                {
                    // обрабатываем событие
                    RaiseUpdateNotify(this, linRepo, "RepoUpdateNotify");
                };

                linRepo.RepoEnabledChangedNotify += (object? sender, EventArgs eArgs) =>
                {
                    // обрабатываем событие
                    RaiseRepoEnabledChangedNotify(this, linRepo);
                };
                linRepo.RepoEnabledDefinedNotify += (object? sender, EventArgs eArgs) =>
                {
                    // обрабатываем событие
                    RaiseRepoEnabledDefinedNotify(this, linRepo);
                };

                linRepo.ReadFinishNotify += (object? sender, EventArgs eArgs) =>
                {
                    // обрабатываем событие
                    RaiseRepoReadNotify(this, linRepo);
                };

                linRepo.RepoRemovedNotify += (object? sender, EventArgs eArgs) =>
                {
                    RaiseRemoveNotify(this, linRepo);
                };
                if (linRepo is LinDebRepository linDebRepo)
                {
                    // Stored before Update runs, so the repository is already visible to lookups
                    // while it loads; deb repositories update with true, rpm with false.
                    Repos.TryAdd(settings.Id, linDebRepo);
                    await linDebRepo.Update(true);
                    RaiseUpdateNotify(this, linDebRepo, "LineRepositoryService.Add");
                }
                else
                if (linRepo is LinRpmRepository linRpmRepo)
                {
                    // Same order as the deb branch: store, update, then notify with this
                    // repository attached.
                    Repos.TryAdd(settings.Id, linRpmRepo);
                    await linRpmRepo.Update(false);
                    RaiseUpdateNotify(this, linRpmRepo, "LineRepositoryService.Add");
                }
            }
        }
    }
}
