/*
 * Keeps a per-user local copy of the licensed hosts known to a shared monitoring service (the
 * workspace) as HostModel objects keyed by HostId, and re-raises the service's events as its own
 * events for the console. The constructor subscribes handlers to the service. Most handlers call
 * Update, which adds licensed hosts that have no local entry and prunes entries whose global host
 * is gone or unlicensed, then raises HostListChangedNotify. Reload instead rebuilds Data from
 * scratch. Each HostModel added gets Parent set to this list and its SelectorNotify wired to
 * OnHostSelectChanged, which SetNoAction can mute. The static DownloadHostListTo writes a given
 * host sequence to a txt or csv file under the temp folder.
 */
using Welletec.GARVANEX.Common;
using Welletec.GARVANEX.Console.ConsoleCommon;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Класс списка ПК.
    /// Может быть как глобальным и отображать всех доступных пользователю хостов.
    /// Так и фильтрованным списком с его или фильтрацией текущим хостом.
    /// хранится так же локальная копия состояния хостов, для сравнения с изменением состояния глобальной модели.
    /// </summary>
    public class HostList : IDisposable
    {
        /// <summary>
        /// Set from the constructor's workArea. Reload and Update do nothing while it is null, and
        /// several handlers check it too. Its Username is compared in OnHostBlockedBy and sent in
        /// the LicenseNotify args.
        /// </summary>
        WorkArea? area = null;
        WorkSpace? workSpace = null;
        /// <summary>
        /// Same object as workSpace, seen through IHostMonitoring. It supplies the global host set
        /// (Hosts, HostsCount, LicensedHosts, GetHost) and every event the constructor subscribes
        /// to. The constructor uses it without a null check, so workSpace must not be null.
        /// </summary>
        IHostMonitoring? hostMonitorService = null;
        /// <summary>
        /// Событие смены текущего выбранного ПК - Формирует список задач для агента,
        /// Подгружает графики,
        /// Панели выбранных файлов,
        /// и так далее
        /// </summary>
        public event EventHandler? CurrentChangeNotify;
        /// <summary>
        /// Событие перезагрузки списка
        /// </summary>
        public event EventHandler? ReloadNotify;
        /// <summary>
        /// Событие изменения состояния ПК - меняется иконка, может быть сгенерировано событие CurrentChange
        /// </summary>
        public event EventHandler? HostStateChangeNotify;
        /// <summary>
        /// Raised by OnHostTaskResultStatusChanged, with the service's sender and args, only when
        /// the event data is a positive int host id.
        /// </summary>
        public event EventHandler? HostTaskCommandStateChangedNotify;
        /// <summary>
        /// событие изменения ключа лицензии для ПК
        /// </summary>
        public event EventHandler? LicenseNotify;
        /// <summary>
        /// Событие изменение выбранности ПК
        /// </summary>
        public event EventHandler? HostSelectChangedNotify;
        /// <summary>
        /// Событие удаление ПК из Группы - пересчитывается количество ПК в группе
        /// </summary>
        public event EventHandler? HostRemovedFromGroupNotify;
        /// <summary>
        /// Событие добавлении ПК в группу - пересчитывается количество ПК в группе
        /// </summary>
        public event EventHandler? HostAddedIntoGroupNotify;
        /// <summary>
        /// Relayed unchanged from the service's GroupRemoved event by OnRemovedGroup.
        /// </summary>
        public event EventHandler? GroupRemovedNotify;
        /// <summary>
        /// Событие блокировки ПК другим пользователем - необходимо снять блокировку.
        /// </summary>
        public event EventHandler? AnotherUserBlockedByHostChangedNotify;
        /// <summary>
        /// Событие автоматического разблокирования ПК сервером - необходимо обновить свойство isBlockedByThisUser
        /// </summary>
        public event EventHandler? AutoUnlockedNotify;
        /// <summary>
        /// Событие удаления ПК
        /// </summary>
        public event EventHandler? HostListChangedNotify;
        /// <summary>
        /// Raised once by QuickFilter, after QuickFilterSuit has been recomputed on every local
        /// host.
        /// </summary>
        public event EventHandler? QuickFilterNotify;
        /// <summary>
        /// Собственно список, представляет из себя master копию состояния ПК с сервера.
        /// изменения состояния этого списка не должно приводить к изменению состояния серверного списка WorkSpace.MainHostList,
        /// изменения состояний отфильтрованного весьма влияют на этот список.
        /// </summary>
        public ConcurrentDictionary<int, HostModel> Data = new ConcurrentDictionary<int, HostModel>();
        /// <summary>
        /// Список без фильтрации байды, состояние полностью соответствует Data
        /// </summary>
        public ConcurrentDictionary<int, HostModel> LicensedData { get => this.Data;  }
        /// <summary>
        /// Выдает ПК по его HostId
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public HostModel? GetHost(int hostId)
        {
            // Looks only in the local Data and never in the global service. Update relies on this
            // to decide whether a licensed global host still needs a local HostModel.
            if (Data.TryGetValue(hostId, out HostModel? host))
                return host;
            else
                return null;
        }
        /// <summary>
        /// Проверяет наличие ПК в списке
        /// </summary>
        /// <param name="hostId"></param>
        /// <returns></returns>
        public bool Contains(int hostId)
        { 
            return Data.ContainsKey(hostId); 
        }
        /// <summary>
        /// While set to true, OnHostSelectChanged stops forwarding selection changes from hosts as
        /// HostSelectChangedNotify. Nothing resets it automatically.
        /// </summary>
        public void SetNoAction(bool set)
        { 
            noAction = set;
        }
        /// <summary>
        /// Признак списка для фильтрации по задачам
        /// </summary>
        public bool TaskJoin { get; set; }
        /// <summary>
        /// Empty string when no group has been assigned.
        /// </summary>
        public string GroupName { get => currentGroup is null ? string.Empty : currentGroup.Name; }
        HostModel? currentHost = null;
        /// <summary>
        /// The setter goes through SetCurrentHost, and so raises CurrentChangeNotify, when no host
        /// is current yet or the new value is not Equals to the current one. Re-assigning an equal
        /// host raises nothing. Example: while current is null, assigning null still calls
        /// SetCurrentHost and raises the event with a null host.
        /// </summary>
        public HostModel? CurrentHost
        {
            get => currentHost;
            set
            {
                if (currentHost == null || (currentHost != null && !currentHost.Equals(value)))
                {
                    SetCurrentHost(value);
                }
            }
        }
        /// <summary>
        /// Признак обновления списка - меняется при обновлении списка ПК через команды в том числе локально в ConsoleWorkSpace
        /// </summary>
        public bool Updated { get; set; }
        /// <summary>
        /// Backing field of CurrentGroup; GroupName reads its Name.
        /// </summary>
        GroupModel? currentGroup;
        public GroupModel? CurrentGroup
        {
            get => currentGroup;
            set
            {
                if ((currentGroup == null ||
                     (CurrentGroup != null && currentGroup.Id != CurrentGroup.Id) ||
                     (currentGroup != null && CurrentGroup == null)) || CurrentGroup == null)
                {
                    currentGroup = value;
                }
            }
        }
        /// <summary>
        /// Appears in log messages and as the username in the RELOAD and CURRENT event args raised
        /// by this list.
        /// </summary>
        string Username { get; set; } = "";
        /// <summary>
        /// Признак фильтрованости списка - нельзя устанавливать HostId
        /// </summary>
        public bool Filtered { get; set; } = false;
        public string Name { get; set; } = "";
        public bool ShowAll { get; set; } = false;
        /// <summary>
        /// Признак автоматического обновления состава списка
        /// </summary>
        public bool AutoUpdated { get; set; } = true;

        /// <summary>
        /// Changed only through SetNoAction; read only by OnHostSelectChanged.
        /// </summary>
        bool noAction { get; set; } = false;
        /// <summary>
        /// Признак удаления списка. Данные очищаются.
        /// </summary>
        public bool IsDisposed { get; set; } = false;
        /// <summary>
        /// Конструктор локального списка - записывает обработчики
        /// </summary>
        /// <param name="name"></param>
        /// <param name="autoUpdated"></param>
        public HostList(string name, bool autoUpdated, WorkSpace? workSpace, WorkArea ? workArea, string username, bool taskMode)
        {
            Name = name;
            Username = username;
            area = workArea;
            this.workSpace = workSpace;
            hostMonitorService = workSpace;
            AutoUpdated = autoUpdated;
            this.TaskJoin = taskMode;
            // Each global event is routed to one handler here; HostListChanged and
            // HostListReloaded both go to OnHostListChanged. Handlers are attached per instance,
            // so every HostList built on the same workspace receives and processes each
            // notification separately.
            hostMonitorService.HostStateChanged += OnHostStateChanged;
            hostMonitorService.HostTaskResultStatusChanged += OnHostTaskResultStatusChanged;
            hostMonitorService.HostRemovedFromGroup += OnHostRemovedFromGroup;
            hostMonitorService.HostRemoved += OnHostRemoved;
            hostMonitorService.HostAddedToGroup += OnHostAddedIntoGroup;
            hostMonitorService.HostBlockedByChanged += OnHostBlockedBy;
            hostMonitorService.HostListChanged += OnHostListChanged;
            hostMonitorService.HostsAutoUnlocked += OnAutoUnlockedNotify;
            hostMonitorService.HostListReloaded += OnHostListChanged;
            hostMonitorService.HostLicenseChanged += OnLicenseNotify;
            hostMonitorService.GroupRemoved += OnRemovedGroup;
            // The task-mode subscription is made only when the work area has a manager.
            if (workArea?.manager != null)
            {
                workArea.manager.TaskModeNotify += OnTaskModeChanged;
            }
        }
        /// <summary>
        /// Sets IsDisposed and logs Username. Data and the event subscriptions made in the
        /// constructor are not touched here.
        /// </summary>
        public void Dispose()
        { 
            IsDisposed = true;
            CommonData.LogInfo($"HostList {Username} is DISPOSED");
        }
        /// <summary>
        /// Количество ПК в списке
        /// </summary>
        /// <returns></returns>
        public int Count()
        {
            return Data.Count;
        }
        /// <summary>
        /// Очистка списка
        /// </summary>
        public void Clear()
        {
            // Empties Data without raising any event and without resetting currentHost.
            Data.Clear();
        }
        public bool HasHostId(int hostId)
        {
            return Data.ContainsKey(hostId);
        }
        /// <summary>
        /// Перезагружает список ПК из глобального списка ПК
        /// </summary>
        public void Reload()
        {
            // Clears Data and wraps each licensed global HostBase in a new HostModel parented to
            // this list, then raises ReloadNotify with INTERNAL_EVENT.RELOAD. Unlike Update, the
            // existing HostModel objects are replaced by new ones rather than kept. Unlicensed
            // hosts are never added.
            if (this.area is not null)
            {
                this.Data.Clear();
                foreach (var host in this.hostMonitorService!.Hosts)
                {
                    if (host.Licensed)
                    {
                        HostModel hostModel = new HostModel(host);
                        hostModel.Parent = this;
                        // Routes each new model's selection changes to OnHostSelectChanged, which
                        // honours noAction.
                        hostModel.SelectorNotify += OnHostSelectChanged;
                        this.Data.TryAdd(hostModel.HostId, hostModel);
                    }
                }
                ReloadNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.RELOAD, null, Username));
                // currentHost is cleared directly, without CurrentChangeNotify, and only when no
                // licensed host was loaded. Otherwise it is left as it was.
                if (this.LicensedData.Count() == 0)
                    this.currentHost = null;
            }
        }
        /// <summary>
        /// Добавляет ПК в локальный список.
        /// без уведомлений
        /// </summary>
        /// <param name="hostModel"></param>
        public void Add(HostModel host)
        {
            // TryAdd keeps an existing entry when the HostId is already present. Even then, Parent
            // and the SelectorNotify handler are set on the passed host and Updated becomes true.
            // Add raises no event.
            if (host != null)
            {
                host.Parent = this;
                host.SelectorNotify += OnHostSelectChanged;
                this.Data.TryAdd(host.HostId, host);
                Updated = true;
            }
            else
            {
                // A null argument is only logged; no exception is thrown.
                CommonData.LogErrorPlus("HostList.Add: попытка добавления null");
            }
        }
        /// <summary>
        /// Обновляет состав ПК - есть вероятность генерации события HostListChangedNotify - при добавлении или удаления ПК.
        /// изменения состояния списка никак не влияет на серверный список.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="mainHostListNotify">Если мы пришли с глобального списка то поидее нам не нужно обновлять глобальный список</param>
        public async Task Update(string source, bool mainHostListNotify = false, HostBase? hostBaseChanged = null)
        {
            // There are three paths. A TaskJoin list is only pruned. A call with hostBaseChanged
            // handles that single host. Any other call runs a full sync against the global Hosts.
            // With the area set, every exception inside is caught and logged together with the
            // last step text, so the returned Task does not fault from that code.
            if (this.area is not null)
            {
                // Breadcrumb rewritten before each stage. Only the catch blocks read it, to say in
                // the log where the failure happened.
                string step = "";
               try
                {
                    int updatedCount = 0;
                    int count = this.Data.Count;
                    int globalCount = 0;
                    // For task lists, Update never adds hosts from the global list.
                    // HostListChangedNotify fires once if at least one entry was removed.
                    if (this.TaskJoin)
                    {
                        int deletedCount = 0;
                        foreach (var host in this.Data.Values)
                        {
                            step = $"HostList({Username}, TaskJoin).Update: в цикле по Data.Values";
                            var hostBase = GetHost(host.HostId);
                            if (hostBase is null)
                            {
                                step = $"HostList({Username}, TaskJoin).Update: в цикле по Data.Values hostBase {host.HostId} is null => удаление из состава задачи";
                                // ConcurrentDictionary.Values returns a snapshot, so removing
                                // entries inside this loop does not break the enumeration.
                                this.Data.TryRemove(host.HostId, out _);
                                deletedCount++;
                            }
                        }
                        if (deletedCount > 0)
                        {
                            HostListChangedNotify?.Invoke(this, EventArgs.Empty);
                        }

                    }
                    else
                    {
                        // Single-host path. It only adds: a licensed host that already has a local
                        // entry is left untouched, and an unlicensed one is neither added nor
                        // removed. No HostListChangedNotify is raised on this path.
                        if (hostBaseChanged is not null)
                        {
                            var HostId = hostBaseChanged.HostId;
                            step = $"HostList({Username}).Update(1): Получено уведомление об изменении статуса ПК {HostId}";
                            if (hostBaseChanged.Licensed)
                            {
                                HostModel? host = this.GetHost(HostId);
                                if (host is null)
                                {
                                    step = $"HostList({Username}).Update(1): host не найден {HostId}. Создание new HostModel";
                                    //нужно добавить, его пока нет.
                                    HostModel hostModel = new HostModel(hostBaseChanged);
                                    if (hostModel is not null)
                                    {
                                        step = $"HostList({Username}).Update(1): host не найден {HostId}. Перед Add.";
                                        Add(hostModel);
                                        step = $"HostList({Username}).Update(1): host  добавлен {HostId}";
                                        Updated = true;
                                        step = $"HostList({Username}).Update(1): Генерация события HostStateChangeNotify {HostId}";
                                    }
                                    else
                                    {
                                        step = $"Не удалось создать объект HostModel({HostId} {hostBaseChanged.HostName})";
                                        CommonData.LogErrorPlus($"Не удалось создать объект HostModel({hostBaseChanged.HostName})");
                                    }
                                }
                            }
                        }
                        else
                        {
                            step = $"HostList({Username}).Update: выполняется обновление локального списка ПК";
                            globalCount = this.hostMonitorService!.HostsCount;
                            CommonData.LogInfo($"Обновление локального списка ПК {Username} ({source}). Количество ПК в списке: {count}");
                            // mainHostListNotify is true when the caller is reacting to a global
                            // event, and every handler in this class passes true. With false, this
                            // call first awaits UpdateHostsAsync on the service before reading
                            // Hosts.
                            if (!mainHostListNotify)
                            {
                                await this.hostMonitorService!.UpdateHostsAsync($"Обновление локального списка ПК {Username} ({source})");
                            }
                            try
                            {
                                step = $"HostList({Username}).Update: перед циклом по workSpace.MainHostList.Data.Values";
                                // First pass. Each licensed global host without a local entry gets
                                // a new HostModel. Hosts already present keep their existing
                                // HostModel objects.
                                foreach (var hostBase in this.hostMonitorService!.Hosts)
                                {
                                    step = $"HostList({Username}).Update: в цикле по workSpace.MainHostList.Data.Values";
                                    if (hostBase is null)
                                    {
                                        step = $"HostList({Username}).Update: в цикле по workSpace.MainHostList.Data.Values hostBase is null";
                                        CommonData.LogErrorPlus($"HostList({Username}).Update ERROR: Потеряна/не найдена ссылка на ПК в MainHostList.Data.Values!!!");
                                        continue;
                                    }
                                    // Unlicensed global hosts are skipped here; any local entry
                                    // for them is dropped in the second pass.
                                    if (hostBase.Licensed)
                                    {
                                        try
                                        {
                                            // Stays 0 unless this iteration added a model. Only a
                                            // positive value counts toward updatedCount.
                                            int HostUpdatedId = 0;
                                            step = $"HostList({Username}).Update: перед GetHost";
                                            var host = this.GetHost(hostBase.HostId);
                                            if (host is null)
                                            {
                                                step = $"HostList({Username}).Update: host не найден {hostBase.HostId}. Создание new HostModel";
                                                //нужно добавить, его пока нет.
                                                HostModel hostModel = new HostModel(hostBase);
                                                if (hostModel is not null)
                                                {
                                                    step = $"HostList({Username}).Update: host не найден {hostBase.HostId}. Перед Add.";
                                                    Add(hostModel);
                                                    step = $"HostList({Username}).Update: host  добавлен {hostBase.HostId}";
                                                    Updated = true;
                                                    HostUpdatedId = hostBase.HostId;
                                                }
                                                else
                                                {
                                                    step = $"HostList({Username}).Update: Не удалось создать объект HostModel({hostBase.HostId} {hostBase.HostName})";
                                                    CommonData.LogErrorPlus($"Не удалось создать объект HostModel({hostBase.HostName})");
                                                }
                                            }
                                            else
                                                step = $"HostList({Username}).Update: host найден {hostBase.HostId}";
                                            if (HostUpdatedId > 0)
                                            {
                                                updatedCount++;
                                                step = $"HostList({Username}).Update: updatedCount = {updatedCount}";
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure for one host is logged, and the loop
                                            // continues with the next host.
                                            CommonData.LogErrorPlus($"Ошибка обновления локального списка ПК {Username}: {ex.Message} \nstep {step} \n{ex.StackTrace}");
                                        }
                                    }
                                }
                                //удаление лишних ПК - которые не существуют, либо не лицензированны.
                                step = $"HostList({Username}).Update: перед выполнением часть 2";
                                // Second pass, run only when the local count differs from the
                                // number of licensed global hosts. When the first pass succeeded
                                // for every host, each licensed global host has a local entry, so
                                // equal counts leave nothing to remove. Example: 10 local entries
                                // against 9 licensed global hosts triggers the scan.
                                if (this.Data.Count() != this.hostMonitorService!.LicensedHosts.Count())
                                {
                                    // Ids are gathered first and removed afterwards, so the scan
                                    // sees the whole list.
                                    List<int> delIds = new List<int>();
                                    step = $"HostList({Username}).Update: Часть 2 перед циклом по Data";
                                    foreach (var h in this.Data)
                                    {
                                        var oldHost = h.Value;
                                        step = $"HostList({Username}).Update: Часть 2 в цикле по Data";
                                        HostBase? hostBase = this.hostMonitorService!.GetHost(oldHost.HostId);
                                        // The condition reduces to: missing from the global
                                        // service, or present but unlicensed.
                                        if (hostBase == null || (hostBase is not null && hostBase.Licensed == false))
                                        {
                                            //Удаляем ПК из локального списка, т.к. он не существует, либо не лицензированный
                                            step = $"HostList({Username}).Update: Часть 2 в цикле по Data: ПК был удален {oldHost.HostId}";
                                            delIds.Add(oldHost.HostId);
                                        }
                                    }
                                    if (delIds.Count > 0)
                                    {
                                        step = $"HostList({Username}).Update: Часть 2 перед циклом удаления delIds";
                                        foreach (var id in delIds)
                                        {
                                            step = $"HostList({Username}).Update: Часть 2 перед удалением из Data ПК {id}";
                                            this.Data.TryRemove(id, out _);
                                        }
                                        step = $"HostList({Username}).Update: Часть 2 цикл удаления завершен";
                                        Updated = true;
                                        step = $"HostList({Username}).Update: Часть 2 HostListChangedNotify";
                                        HostListChangedNotify?.Invoke(this, EventArgs.Empty);
                                    }
                                }
                                // Additions raise the event separately from removals. Example: 2
                                // added and 1 removed in one call invokes HostListChangedNotify
                                // twice.
                                if (updatedCount > 0)
                                {
                                    step = $"HostList({Username}).Update: updatedCount > 0 => HostListChangedNotify";
                                    HostListChangedNotify?.Invoke(this, EventArgs.Empty);
                                }
                            }
                            catch (Exception ex)
                            {
                                CommonData.LogErrorPlus($"Ошибка обновления локального списка ПК {Username}: {ex.Message} \nstep {step} \n{ex.StackTrace}");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    CommonData.LogErrorPlus($"Ошибка обновления локального списка ПК {Username}: {ex.Message} \nstep {step} \n{ex.StackTrace}");
                }
            }
        }
        /// <summary>
        /// Raises HostListChangedNotify on demand without changing Data.
        /// </summary>
        public void UpdateNotify()
        {
            HostListChangedNotify?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Быстрая фильтрация ПК по параметрам
        /// </summary>
        /// <param name="LiveOnly">true - только Work испключенные,  false - только Not Work включенные, null - все ПК</param>
        /// <param name="WinOnly">true - только Win,  false - только Lin, null - все ПК</param>
        /// <param name="SelectedOnly">true - только Selected,  false - только Not Selected, null - все ПК</param>
        /// <param name="TestOnly">true - только Test,  false - только Not Test, null - все ПК</param>
        public void QuickFilter(bool? LiveOnly, bool? WinOnly, bool? SelectedOnly, bool? TestOnly)
        {
            // Sets only QuickFilterSuit on each host; nothing is removed from Data.
            foreach (var host in this.Data.Values)
            {
                // A null criterion lets every host pass, and the non-null ones are ANDed. Example:
                // LiveOnly=true and WinOnly=false, with the rest null, suit hosts that are
                // TurnedOn and Linux, because Linux must equal !false.
                host.QuickFilterSuit = (!LiveOnly.HasValue || host.TurnedOn == LiveOnly.Value) &&
                                       (!WinOnly.HasValue || host.Linux == !WinOnly.Value) &&
                                       (!TestOnly.HasValue || host.Test == TestOnly.Value) &&
                                       (!SelectedOnly.HasValue || host.IsSelected == SelectedOnly.Value);
            }
            QuickFilterNotify?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Выдает имя ПК 
        /// </summary>
        /// <param name="HostId"></param>
        /// <returns></returns>
        public string GetHostName(int HostId)
        {
            var hostModel = GetHost(HostId);
            // Returns a fixed not-found text instead of null when the id is not local.
            return (hostModel == null) ? "Не найден" : hostModel.HostName;
        }
        /// <summary>
        /// Linear scan over local values. Returns null when no AgentId matches. If several hosts
        /// share an AgentId, the first in the dictionary's enumeration order wins, and that order
        /// is unspecified.
        /// </summary>
        public HostModel? GetHost(string agentId)
        {
            return Data.Values.Where(value => value.AgentId == agentId).FirstOrDefault();
        }
        /// <summary>
        /// Unlike GetHostName(int), this overload returns HostFullName rather than HostName.
        /// </summary>
        public string GetHostName(string agentId)
        {
            var host = Data.Values.Where(value => value.AgentId == agentId).FirstOrDefault();
            if (host is not null)
                return host.HostFullName;
            return "Не найден";
        }

        /// <summary>
        /// Always raises CurrentChangeNotify with this list as sender, even for the same host.
        /// Calling it directly bypasses the equality check in the CurrentHost setter.
        /// </summary>
        public void SetCurrentHost(HostModel? host)
        {
            currentHost = host;
            CurrentChangeNotify?.Invoke(this, new DataEventArgs(INTERNAL_EVENT.CURRENT, currentHost, this.Username));
        }
        public int SelectedCount()
        {
            return this.Data.Values.Where(h => h.IsSelected).Count();
        }
        /// <summary>
        /// Counts FilterSuit, which QuickFilter does not set; QuickFilterSuit is a separate flag.
        /// </summary>
        public int FilteredCount()
        {
            return this.LicensedData.Where(h => h.Value.FilterSuit).Count();
        }
        #region event handlers
        private void OnTaskModeChanged(object? sender, EventArgs eArgs)
        {
            if (sender is not null && sender is bool)
            {
                var TaskMode = (bool)sender;
            }
        }
        /// <summary>
        /// Событие глобального списка ПК - удаление ПК из Группы - пересчитывается количество ПК в группе
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        private void OnHostRemovedFromGroup(object? sender, EventArgs eArgs)
        {
            HostRemovedFromGroupNotify?.Invoke(sender, eArgs);
        }
        /// <summary>
        /// Событие глобального списка ПК - добавлении ПК в группу - пересчитывается количество ПК в группе
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        private void OnHostAddedIntoGroup(object? sender, EventArgs eArgs)
        {
            HostAddedIntoGroupNotify?.Invoke(sender, eArgs);
        }
        /// <summary>
        /// Passes the service's sender and args through unchanged, like the two group handlers
        /// above.
        /// </summary>
        private void OnRemovedGroup(object? sender, EventArgs eArgs)
        {
            GroupRemovedNotify?.Invoke(sender, eArgs);
        }
        /// <summary>
        /// Passes the original sender and args through, unless noAction is set.
        /// </summary>
        public void OnHostSelectChanged(object? sender, EventArgs eArgs)
        {
            if (!noAction)
            {
                HostSelectChangedNotify?.Invoke(sender, eArgs);
            }
        }
        /// <summary>
        /// Событие глобального списка ПК - автоматическое разблокирование ПК сервером.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public void OnAutoUnlockedNotify(object? sender, EventArgs eArgs)
        {
            AutoUnlockedNotify?.Invoke(sender, eArgs);
        }
        /// <summary>
        /// Событие глобального списка ПК - ПК заблокирован другим пользователем
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public void OnHostBlockedBy(object? sender, EventArgs eArgs)
        {
            if (this.area is not null)
            {
                if (this.Data.Count > 0)
                {
                    // Forwarded only when the area is set, the local list is not empty, and the
                    // args are DataEventArgs whose Username differs from the area's user. A block
                    // made by this same user is not forwarded.
                    if (eArgs is not null && eArgs is ConsoleCommon.DataEventArgs deArgs && deArgs.Username != this.area.Username)
                    {
                        //Нужно снять выделение
                        AnotherUserBlockedByHostChangedNotify?.Invoke(sender, eArgs);
                    }
                }
            }
        }
        /// <summary>
        /// Builds a comma-separated id string. Example: keys 3 and 7 give ",3,7", and Substring(1)
        /// trims it to "3,7". An empty Data returns an empty string. The order follows dictionary
        /// enumeration.
        /// </summary>
        public string GetHostIDs()
        {
            string sHostId = "";
            if (this.Data.Count > 0)
            {
                foreach (int HostId in this.Data.Keys)
                {
                    sHostId += $",{HostId}";
                }
                sHostId = sHostId.Substring(1);
            }
            return sHostId;
        }
        /// <summary>
        /// Событие глобального списка ПК - удаление ПК
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnHostRemoved(object? sender, EventArgs eArgs)
        {
            // Skipped entirely when the local list is empty. Otherwise Update runs first, so
            // subscribers see the pruned Data. HostListChangedNotify is then raised again with the
            // service's args, even if Update already raised it.
            if (this.Data.Count > 0)
            {
                await this.Update("Уведомление от глобального списка ПК HostRemovedNotify", true);
                HostListChangedNotify?.Invoke(this, eArgs);
            }
        }
        /// <summary>
        /// Событие глобального списка ПК - добавление, удаление, изменение любых параметров кроме состояния и команды задачи
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnHostListChanged(object? sender, EventArgs eArgs)
        {
            // Both HostListChanged and HostListReloaded arrive here and run a full sync, without
            // refreshing the global list first.
            await this.Update("Уведомление от глобального списка ПК HostListChangedNotify", true);
        }
        /// <summary>
        /// Событие глобального списка ПК - изменение состояния команды задачи
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnHostTaskResultStatusChanged(object? sender, EventArgs eArgs)
        {
            // The full sync runs before the area check. The forwarding below happens only when the
            // area is set.
            await this.Update("Уведомление от глобального списка ПК HostTaskCommandStatusChangedNotify", true);
            if (this.area is not null)
            {
                int HostId;
                // HostId is assigned inside the condition. Example: EventData of 5 forwards the
                // event for host 5, while 0, a non-int or null forwards nothing.
                if (eArgs is not null && eArgs is ConsoleCommon.DataEventArgs deArgs && deArgs.EventData is not null && deArgs.EventData is int && (HostId = (int)deArgs.EventData) > 0)
                {
                    HostTaskCommandStateChangedNotify?.Invoke(sender, eArgs);
                    if (this.CurrentHost is not null)
                    {
                        // CurrentChangeNotify is re-raised only for the current host. Here the
                        // sender is the int HostId, not this list as in SetCurrentHost.
                        if (this.CurrentHost.HostId == HostId)
                            CurrentChangeNotify?.Invoke(HostId, new DataEventArgs(INTERNAL_EVENT.CURRENT, currentHost, this.Username));
                    }
                }
            }
        }
        /// <summary>
        /// Событие глобального списка ПК - для ПК получен/изменен лицензионный ключ агента
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnLicenseNotify(object? sender, EventArgs eArgs)
        {
            // The host id is read from sender, not from eArgs. With an int sender, the single-host
            // Update runs (it only adds), then LicenseNotify and, for the current host,
            // CurrentChangeNotify. If GetHost returns null, Update gets no changed host and does a
            // full sync instead.
            int HostId;
            if (this.area is not null)
            {
                if (sender is not null && sender is int)
                {
                    HostId = (int)sender;
                    HostBase? hostBase = this.hostMonitorService!.GetHost(HostId);
                    await this.Update("Событие глобального списка LicenseNotify", true, hostBase);
                    LicenseNotify?.Invoke(HostId, new DataEventArgs(INTERNAL_EVENT.LICENSE_CHANGED, HostId, this.area.Username));
                    if (this.CurrentHost is not null && this.CurrentHost.HostId == HostId)
                        CurrentChangeNotify?.Invoke(HostId, new DataEventArgs(INTERNAL_EVENT.CURRENT, currentHost, this.Username));
                    // Returning here skips the full sync below, which runs only when the area is
                    // null or sender is not an int. With a null area, Update itself does nothing.
                    return;
                }
            }
            await this.Update("Событие глобального списка LicenseNotify", true);
        }
        /// <summary>
        /// Событие глобального списка ПК - изменение состояния ПК - ПК включен/выключен
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eArgs"></param>
        public async void OnHostStateChanged(object? sender, EventArgs eArgs)
        {
            // Accepts either an int host id, looked up in the global service, or a HostBase
            // carried directly in EventData. A found host gets the single-host Update plus
            // HostStateChangeNotify and, for the current host, CurrentChangeNotify. Otherwise only
            // a full sync runs, and HostStateChangeNotify is not raised.
            int HostId;
            if (area is not null)
            {
                if (eArgs is not null && eArgs is ConsoleCommon.DataEventArgs deargs)
                {
                    HostBase? host = null;
                    if (deargs.EventData is not null && deargs.EventData is int)
                    {
                        HostId = (int)deargs.EventData;
                        host = this.hostMonitorService!.GetHost(HostId);
                    }
                    else if (deargs.EventData is not null && deargs.EventData is HostBase hostBase)
                    {
                        host = hostBase;
                    }
                    if (host is not null)
                    {
                        await this.Update("Событие глобального списка HostStateChangeNotify", true, host);
                        HostStateChangeNotify?.Invoke(sender, eArgs);
                        if (this.CurrentHost is not null && this.CurrentHost.HostId == host.HostId)
                            CurrentChangeNotify?.Invoke(host.HostId, new DataEventArgs(INTERNAL_EVENT.CURRENT, currentHost, this.Username));
                        return;
                    }
                }
                await this.Update("Событие глобального списка HostStateChangeNotify", true);
            }
        }

        /// <summary>
        /// Скачивает переданный список хостов в файл формата txt или csv
        /// для формата csv необходимо подключение к БД.
        /// </summary>
        /// <param name="hostList">Список хостов</param>
        /// <param name="ext">формат файла</param>
        /// <param name="username">пользователь</param>
        /// <returns>путь файла</returns>
        public static async Task<string> DownloadHostListTo(IEnumerable<HostModel> hostList, string ext, string username, ConsolePGSQLEngine pgEngine)
        {
            // Resolves the target folder as TempPath/download/username. When the first step comes
            // back empty, TempPath is used as the base, and when the second does, the file goes
            // straight into TempPath.
            var (tmpFolder, errMessage) = await CommonFunc.CreateCombinePath(CommonData.TempPath, "download");
            tmpFolder = tmpFolder!.Empty() ? CommonData.TempPath : tmpFolder;
            (tmpFolder, errMessage) = await CommonFunc.CreateCombinePath(tmpFolder, username);
            if (tmpFolder!.Empty())
            {
                tmpFolder = CommonData.TempPath;
            }
            if (ext == "txt")
            {
                // The file name carries a timestamp down to the second in dd.MM.yy.HH.mm.ss form.
                string path = System.IO.Path.Combine(tmpFolder, "hostlist_" + DateTime.Now.ToString("dd.MM.yy.HH.mm.ss") + ".txt");
                var sw = new System.IO.StreamWriter(new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write), System.Text.Encoding.UTF8);
                foreach (HostModel host in hostList)
                {
                    // One line per host: HostFullName, a tab and a space, then the IP.
                    sw.WriteLine(host.HostFullName + "\t " + host.IP);
                }
                sw.Close();
                sw.Dispose();
                return path;
            }
            else if (ext == "csv")
            {
                // Despite the csv extension, the header and rows are tab-separated. The rows come
                // from database inventory, not from HostModel fields.
                string path = System.IO.Path.Combine(tmpFolder, "hostlist_" + DateTime.Now.ToString("dd.MM.yy.HH.mm.ss") + ".csv");
                var sw = new System.IO.StreamWriter(new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write), System.Text.Encoding.UTF8);
                string msg = "Наименование \tIP \tПользователь \tВерсия_агента \tОС \tВерсия_ОС";
                sw.WriteLine(msg);
                string ids = "";
                int cnt = 0;
                foreach (HostModel host in hostList)
                {
                    // Ids are collected with a leading comma, which Substring(1) strips before the
                    // query.
                    ids += $",{host.HostId}";
                    cnt++;
                    // A query is sent once cnt reaches 50 or the number of hosts in hostList, and
                    // ids is then emptied.
                    if (cnt >= 50 || cnt >= hostList.Count())
                    {
                        var lObj = pgEngine.GetHostInventoryInfo(ids.Substring(1));
                        ids = "";
                        if (lObj is not null && lObj.Count > 0)
                        {
                            foreach (var obj in lObj)
                            {
                                // Columns follow the header order from row indices 1, 19, 3, 2, 4
                                // and 5. Each value goes through CommonFunc.DBString with an empty
                                // default.
                                msg = $"{CommonFunc.DBString(obj[1], "")} \t{CommonFunc.DBString(obj[19], "")} \t{CommonFunc.DBString(obj[3], "")} \t{CommonFunc.DBString(obj[2], "")} \t{CommonFunc.DBString(obj[4], "")} \t{CommonFunc.DBString(obj[5], "")}";
                                sw.WriteLine(msg);
                            }
                        }
                    }
                }
                sw.Close();
                sw.Dispose();
                return path;
            }
            // Any extension other than txt or csv writes no file and returns an empty string.
            return "";
        }
    #endregion event handlers

}
}
