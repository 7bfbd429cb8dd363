/*
 * Keeps an in-memory, concurrent cache of hosts keyed by host id. The cache is loaded from
 * PostgreSQL through HostGetter and kept current by events from the workspace, MonitorNotificator
 * and AgentlyNotificator. Most event handlers re-read a single host with UpdateFromDBAsync and
 * fall back to Update, which re-reads all or some hosts, merges changed fields, adds new hosts
 * (requesting licenses) and drops vanished ones (freeing licenses). Mutating operations such as
 * delete, occupy and group membership run the database call first, then patch the cached HostBase
 * objects and raise this class's own events for UI listeners. Field writes on cached hosts are
 * guarded by locker, Update runs one at a time, and handler work is throttled by a pool of
 * semaphore slots. The constructor subscribes to the notifiers; Dispose unsubscribes and sets a
 * flag that makes every handler return early.
 */
using Proto;

using Welletec.GARVANEX.PGSQL;

namespace Welletec.GARVANEX.Console.Data;

using Welletec.GARVANEX.Common;

using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Welletec.GARVANEX.Console.ConsoleCommon;

using Npgsql;

using Welletec.GARVANEX.Common.REGULATOR;

using System;

using System.Runtime.CompilerServices;
using Welletec.GARVANEX.Grpc;

public class HostBaseList : IDisposable
{
    #region events        
    /// <summary>
    /// These events fire after the cache has been changed, so subscribers read the new state. Most
    /// of them carry a ConsoleCommon DataEventArgs with an INTERNAL_EVENT code, a payload and the
    /// acting user name.
    /// </summary>
    public event EventHandler ReloadNotify;
    public event EventHandler HostStateChangeNotify;
    public event EventHandler HostTaskResultChangedNotify;
    public event EventHandler HostAgentIdChangeNotify;
    public event EventHandler HostRemovedFromGroupNotify;      //host удален из группы
    public event EventHandler HostRemovedNotify;               //host удален совсем
    public event EventHandler HostAddedIntoGroupNotify;        //host добавлен в группу
    public event EventHandler HostMonitorChangedNotify;        //изменение монитора
    public event EventHandler GroupRemovedNotify;              //удаление группы
    public event EventHandler BlockedByHostChangedNotify;      //когда меняется пользователь за блокировку и исключительный режим
    public event EventHandler AutoUnlockedNotify;              //Чтобы сообщить окнам web-интерфейса что надо обновиться
    public event EventHandler HostListChangedNotify;           //Список ПК обновлен
    public event EventHandler LicenseNotify;                   //Список лицензированных ПК обновлен
    #endregion
    /// <summary>
    /// Builds a new list on every read, so callers can change it without touching Data. With an
    /// unlimited license every cached host is returned; otherwise only hosts whose ids are in
    /// workSpace.LicensedHosts are returned.
    /// </summary>
    public List<HostBase> LicensedData
    {
        get
        {
            if (this.workSpace.LicenseGARVANEXManager.Unlimited)
                return this.Data.Values.ToList();
            else
                return this.Data.Where(h => this.workSpace.LicensedHosts.Contains(h.Key)).Select(v => v.Value).ToList();
        }
    }

    /// <summary>
    /// Keyed by HostId. The setter is private because Reload swaps in a whole new dictionary
    /// instead of clearing this one, so code still holding the old reference keeps seeing the old
    /// hosts.
    /// </summary>
    public ConcurrentDictionary<int, HostBase> Data { get; private set; } = new ConcurrentDictionary<int, HostBase>();

    /// <summary>
    /// Guards writes to fields of cached HostBase objects (Block, inGroups, Isolated, Server, State
    /// and others) and the delete pass in Update.
    /// </summary>
    public object locker = new object();
    public object lockerOccupy = new object();
    /// <summary>
    /// Serializes OccupyHostAsync and OccupyTaskHostsAsync so that an occupy call and its follow-up
    /// block refresh finish before the next occupy starts. A SemaphoreSlim is used because the
    /// guarded code awaits, which a lock statement does not allow.
    /// </summary>
    public SemaphoreSlim lockerSemaphore = new SemaphoreSlim(1);

    private WorkSpace workSpace                     = null;
    private readonly ILogger logger                 = null;
    /// <summary>
    /// Limits concurrent handler work to the pool size. In OnHostTaskResultStatusChanged and
    /// OnHostAgentIdChanged, a handler that gets no slot within its timeout falls through to a full
    /// Update. In OnHostStateChanged, no slot means the event is dropped.
    /// </summary>
    private SemaphorePool _semaphorePool            = new SemaphorePool(20);
    /// <summary>
    /// Every handler checks this first, so events still arriving during or after Dispose are
    /// ignored.
    /// </summary>
    private bool _isDisposed                        = false;
    /// <summary>
    /// Lets only one Update run at a time. A caller that waits longer than 5 seconds skips its
    /// update entirely and gets no error.
    /// </summary>
    private SemaphoreSlim _updateSemaphore          = new SemaphoreSlim(1);

    #region Lifecyle

    /// <summary>
    /// The logger is null when no factory is given, which is why every log call below uses logger?.
    /// Both the state-change and the insert notifications go to the same handler.
    /// </summary>
    public HostBaseList(WorkSpace workSpace, ILoggerFactory loggerFactory)
    {
        this.workSpace = workSpace;
        this.logger = loggerFactory?.CreateLogger<HostBaseList>();

        this.workSpace.HostStateChangedNotify += OnHostStateChanged;

        //если клиент вставил хост
        this.workSpace.HostInsertNotify += OnHostStateChanged;

        // The notifiers are reached through their type names, so these are static events that keep
        // a reference to this instance until Dispose removes the handlers. System-info changes get
        // two handlers: OnHostNotify marks the host, and OnGetSysInfoNotify re-reads it from the
        // database.
        MonitorNotificator.HostAgentIdChangeNotify += this.OnHostAgentIdChanged;
        MonitorNotificator.HostStateChangeNotify += this.OnHostStateChanged;
        MonitorNotificator.HostGetSysInfoChangeNotify += this.OnHostNotify;
        MonitorNotificator.HostGetSysInfoChangeNotify += this.OnGetSysInfoNotify;
        MonitorNotificator.HostGetNetInfoChangeNotify += this.OnHostNotify;
        MonitorNotificator.HostGetVideoInfoChangeNotify += this.OnHostNotify;
        MonitorNotificator.HostGetInstallationInfoChangeNotify += this.OnHostNotify;
        MonitorNotificator.CommandCallbackNotify += this.OnHostNotify;
        AgentlyNotificator.SomeNotify += this.OnSomeAgentNotify;
        this.workSpace.HostTaskResultStatusChangedNotify += this.OnHostTaskResultStatusChanged;
        this.workSpace.TaskResultRemovedNotify += this.OnHostTaskResultStatusChanged;
        this.workSpace.UptimeNotify += this.OnWorkSpacePulse;
        this.workSpace.LicenseFreeNotify += this.OnLicense;
        this.workSpace.LicenseOccupyNotify += this.OnLicense;
        // After a reconnect the cache is rebuilt from scratch by Reload instead of being merged by
        // Update.
        this.workSpace.ReconnectNotify += async (object sender, EventArgs eargs) => { await this.Reload(); };

        this.workSpace.GroupRemovedNotify += this.OnRemovedGroup;
    }

    /// <summary>
    /// The flag is set before the handlers are removed, so a handler that is already being invoked
    /// returns early instead of working on a list that is being torn down.
    /// </summary>
    public void Dispose()
    {
        this._isDisposed = true;


        // Each method-group handler added in the constructor is removed here. Without this, the
        // static notifier events would keep this instance alive and keep calling into it.
        this.workSpace.HostStateChangedNotify         -= this.OnHostStateChanged;
        this.workSpace.HostInsertNotify               -= this.OnHostStateChanged;
        MonitorNotificator.HostAgentIdChangeNotify -= this.OnHostAgentIdChanged;
        MonitorNotificator.HostStateChangeNotify -= this.OnHostStateChanged;
        MonitorNotificator.HostGetSysInfoChangeNotify -= this.OnHostNotify;
        MonitorNotificator.HostGetSysInfoChangeNotify -= this.OnGetSysInfoNotify;
        MonitorNotificator.HostGetNetInfoChangeNotify         -= this.OnHostNotify;
        MonitorNotificator.HostGetVideoInfoChangeNotify       -= this.OnHostNotify;
        MonitorNotificator.HostGetInstallationInfoChangeNotify-= this.OnHostNotify;
        MonitorNotificator.CommandCallbackNotify              -= this.OnHostNotify;
        AgentlyNotificator.SomeNotify                         -= this.OnSomeAgentNotify;
        this.workSpace.HostTaskResultStatusChangedNotify -= this.OnHostTaskResultStatusChanged;
        this.workSpace.TaskResultRemovedNotify -= this.OnHostTaskResultStatusChanged;
        this.workSpace.UptimeNotify      -= this.OnWorkSpacePulse;
        this.workSpace.LicenseFreeNotify -= this.OnLicense;
        this.workSpace.LicenseOccupyNotify -= this.OnLicense;

        this.workSpace.GroupRemovedNotify -= this.OnRemovedGroup;
    }

    #endregion

    public bool HasTest
    {
        get
        {
            // True if any cached host is flagged Test; false for an empty cache.
            return this.Data.Any(h => h.Value.Test);
        }
    }

    public bool HasVariousOS
    {
        get
        {
            // True only when the cache holds at least one Linux host and at least one non-Linux
            // host; false for an empty cache.
            return this.Data.Any(h => h.Value.Linux) && this.Data.Any(h => !h.Value.Linux);
        }
    }

    /// <summary>
    /// Reads the ids of the matching test hosts before deleting them, because the DELETE does not
    /// return ids and the ids are needed to free licenses. A non-empty pattern is a
    /// case-insensitive prefix match: "lab" adds AND hostname ILIKE 'lab%'. An empty or null
    /// pattern targets every test host. When no rows match, the method returns failure with a "not
    /// found" message.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> RemoveTestHostsAsync(ConnectionResult con, string username, string hostnamePattern = "")
    {
        // Doubles single quotes so the pattern stays inside the SQL string literal; for example,
        // o'k becomes o''k.
        string safePattern = hostnamePattern?.Replace("'", "''") ?? "";

        string SQL = @"SELECT id, hostname FROM host WHERE test = true";
        if (!String.IsNullOrEmpty(hostnamePattern))
            SQL += $" AND hostname ILIKE '{safePattern}%'";

        List<object[]> lObj = this.workSpace.PgEngine.GetDBData(SQL, con.Connection,null,300);

        if (lObj != null && lObj.Count() > 0)
        {
            List<int> ids = new List<int>();
            foreach (var o in lObj)
            {
                ids.Add(CommonFunc.DBInt(o[0]));
            }

            // Uses the same filter as the SELECT above, so it targets the same rows that were
            // listed.
            SQL = @"DELETE FROM host WHERE test = true ";
            if (!String.IsNullOrEmpty(hostnamePattern))
                SQL += $" AND hostname ILIKE '{safePattern}%'";

            var result = this.workSpace.PgEngine.ExecuteSQL(SQL, con.Connection, default(NpgsqlTransaction), "", false, 30, timeoutSec:300);
            if (result.Success)
            {
                // Licenses are freed only after the DELETE has succeeded.
                foreach (var id in ids)
                {
                    this.workSpace.HostFreeLicense(id);
                }

                // A full Update follows; its delete pass sees the missing ids and drops those
                // hosts from Data.
                await this.Update($"Удаление {ids.Count()} ПК");

                CommonData.LogWarning(logger, $"Удален(ы) {ids.Count()} тестовых ПК.");


                // The sender is an empty string and the payload is the number of hosts removed,
                // not their ids.
                this.HostRemovedNotify?.Invoke("", new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_REMOVED,ids.Count(), username));

                return (true, string.Empty);
            }

            return (false, result.Result);
        }

        return (false, "Тестовые агенты не найдены");
    }

    /// <summary>
    /// hostIds is a comma-separated list such as "5,7". After a successful delete, licenses for 5
    /// and 7 are freed, the message reports a count of 2, and the original string is passed as the
    /// event sender.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> RemoveHostAsync(string hostIds, string username)
    {
        if (this.workSpace.PgEngine.DeleteHosts(hostIds))
        {
            var ids = hostIds.Split(",");
            foreach (var sId in ids)
            {
                this.workSpace.HostFreeLicense(Int32.Parse(sId));
            }

            await this.Update($"Удаление {ids.Count()} ПК");

            CommonData.LogWarning(logger, $"Удален(ы) {ids.Count()} пк. HostId : {hostIds}");

            this.HostRemovedNotify?.Invoke(hostIds, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_REMOVED, ids.Count(), username));

            return (true, string.Empty);
        }
        // On failure, the caller gets the last Postgres exception message recorded by the engine.
        return (false, this.workSpace.PgEngine.PostgresExceptionMessage);
    }

    /// <summary>
    /// Sets or clears the occupation of the listed hosts in the database. On success, it re-reads
    /// their block info into the cache, and the result of that refresh becomes the method's result.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> OccupyHostAsync(string hostIds, int taskId, bool occupy, string username)
    {
        await lockerSemaphore.WaitAsync();
        try
        {
            var occupyResult = workSpace.PgEngine.OccupyHost(hostIds, occupy, taskId, username);

            if (occupyResult.Item1)
            {
                return await UpdateHostBlockedByAsync(hostIds);
            }
            return (false, occupyResult.Item2);
        }
        finally
        {
            lockerSemaphore.Release();
        }
    }

    /// <summary>
    /// Same as OccupyHostAsync, but for all hosts of a task. Passing taskId makes the refresh
    /// select hosts by task instead of by id list.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> OccupyTaskHostsAsync(int taskId, string username)
    {
        await lockerSemaphore.WaitAsync();
        try
        {
            var occupyResult = await workSpace.PgEngine.OccupyTaskHosts(taskId, username);

            if (occupyResult.Item1)
            {
                return await UpdateHostBlockedByAsync("", taskId);
            }
            return (false, occupyResult.Item2);
        }
        finally
        {
            lockerSemaphore.Release();
        }
    }

    /// <summary>
    /// Lets outside code raise the lock-change event with a host count and user name.
    /// </summary>
    public void BlockedByNotify(int hostCount, string username)
    {
        BlockedByHostChangedNotify?.Invoke(this, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_LOCKED, hostCount, username, true));
    }

    /// <summary>
    /// Raises the host-removed event when the rows were deleted somewhere else; the sender is an
    /// empty string, as in RemoveTestHostsAsync.
    /// </summary>
    public void RemovedHostsNotify(int hostCount, string username)
    {
        HostRemovedNotify?.Invoke("", new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_REMOVED, hostCount, username));
    }

    /// <summary>
    /// Uses the caller's connection both for the removal and for re-reading the host's group
    /// membership. The event sender is the group id and the payload is the host id.
    /// </summary>
    public (bool Success, string ErrorMessage) RemoveHostFromGroup(int hostId, int groupId, string username, Npgsql.NpgsqlConnection conn)
    {
        if (this.workSpace.PgEngine.RemoveHostFromGroup(hostId, groupId, conn))
        {
            UpdateHostInGroups(new int[]{hostId}, conn);
            HostRemovedFromGroupNotify?.Invoke(groupId, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_REMOVED_FROM_GROUP, hostId, username));
            return (true, string.Empty);
        }
        return (false, this.workSpace.PgEngine.PostgresExceptionMessage);
    }

    /// <summary>
    /// Removes every listed host from every listed group in one call. The membership refresh runs
    /// without the caller's connection. The event sender is the comma-joined group ids and the
    /// payload is the host array.
    /// </summary>
    public (bool Success, string ErrorMessage) RemoveHostFromGroup(int[] hosts, int[] groups, string username, Npgsql.NpgsqlConnection conn)
    {
        string groupInfo = string.Join(",", groups);
        string hostInfo = string.Join(",", hosts);

        if (this.workSpace.PgEngine.RemoveHostsFromGroups(hosts, groups, conn))
        {
            UpdateHostInGroups(hosts);
            HostRemovedFromGroupNotify?.Invoke(groupInfo, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_REMOVED_FROM_GROUP, hosts, username));
            return (true, string.Empty);
        }
        return (false, this.workSpace.PgEngine.PostgresExceptionMessage);
    }

    /// <summary>
    /// Adds the hosts to one group, then rebuilds their cached group lists over the same connection
    /// before notifying listeners.
    /// </summary>
    public (bool Success, string ErrorMessage) AddHostIntoGroup(int[] hosts, int groupId, string username, Npgsql.NpgsqlConnection conn)
    {
        if (this.workSpace.PgEngine.AddHostsIntoGroup(hosts, groupId, conn))
        {
            UpdateHostInGroups(hosts, conn);
            HostAddedIntoGroupNotify?.Invoke(groupId, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_ADDED_INTO_GROUP, hosts, username));

            return (true, string.Empty);
        }
        return (false, this.workSpace.PgEngine.PostgresExceptionMessage);
    }

    public HostBase GetHost(int hostId)
    {
        // Returns null when the id is not cached.
        if (this.Data.TryGetValue(hostId, out var host))
            return host;

        return null;
    }

    public HostBase GetHost(string agentId)
    {
        // Scans a snapshot of all values, so the cost grows with the cache size. Returns the first
        // host with that agent id, or null if there is none.
        return this.Data.Values.ToList().Find(v => v.AgentId == agentId);
    }

    /// <summary>
    /// Rebuilds each host's inGroups from database rows, where column 0 is the host id, column 1
    /// the group id array, column 2 the isolated flag and column 3 the server flag. Hosts that are
    /// not cached are skipped. Example: a non-isolated server host in groups 3 and 8 ends up with
    /// [-1, -100, 3, 8].
    /// </summary>
    public void UpdateHostInGroups(int[] hosts, Npgsql.NpgsqlConnection conn = null)
    {
        List<object []> groups = this.workSpace.PgEngine.GetGroupsForHosts(hosts, conn);

        if (groups != null && groups.Count > 0)
        {

            foreach (var g in groups)
            {
                int hostId = CommonFunc.DBInt(g[0]);

                var host = this.GetHost(hostId);
                if (host!=null)
                {
                    // The clear and re-fill happen under locker, so code that reads inGroups under
                    // the same lock never sees a half-built list.
                    lock (locker)
                    {
                        host.Isolated = CommonFunc.DBBool(g[2]);
                        host.Server   = CommonFunc.DBBool(g[3]);
                        // The list is cleared first so that memberships removed in the database
                        // disappear from the cache.
                        host.inGroups.Clear(); 

                        if(!host.Isolated) //Вообще, по идее, не может быть сразу и в isolated группе и в группе ПК
                            host.inGroups.Add(-1);          //Это за ПК всех групп - консоль ничего не знает о группах, но фильтровать по этому признаку надо

                        if(host.Server)
                            host.inGroups.Add(-100);        //Это за ПК всех групп - консоль ничего не знает о группах, но фильтровать по этому признаку надо

                        int[] retGroups = CommonFunc.DBIntArray(g[1]);

                        if(retGroups != null)
                        {
                            foreach (var rg in retGroups)
                            {
                                host.inGroups.Add(rg);     //Это группы пользователя
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// When taskId is positive, hosts are selected by task and HostIds is ignored; otherwise they
    /// are selected by HostIds. Block fields from each returned row are copied onto the cached
    /// host. Hosts that are not cached are listed in the error message but still count as success.
    /// An empty result is success only when HostIds is empty (which includes task mode); otherwise
    /// it is an error stamped with the current time.
    /// </summary>
    public async Task<(bool Success, string ErrorMessage)> UpdateHostBlockedByAsync(string HostIds = "", int taskId = 0)
    {
        string errorMessage = "";
        var success = false;

        if (workSpace != null)
        {
            List<BlockInfo> blockInfoList = new List<BlockInfo>();

            if (taskId > 0) 
                blockInfoList = await new HostGetter(this.workSpace.PgEngine).UpdateTaskHostBlockedByAsync(taskId);
            else    
                blockInfoList = await new HostGetter(this.workSpace.PgEngine).UpdateHostBlockedByAsync(HostIds);
            
            if (blockInfoList.Count() > 0)
            {
                foreach (var blockInfo in blockInfoList)
                {
                    HostBase host = GetHost(blockInfo.HostId);

                    if (host != null)
                    {
                        lock (locker)
                        {
                            host.Block.Who = blockInfo.Who;
                            host.Block.LockDate = blockInfo.LockDate;
                            host.Block.TaskId = blockInfo.TaskId;
                            host.Block.TaskStatus = blockInfo.TaskStatus;
                            // A host with no blocker loses its UnlockDate, so UpdateUnlockTime
                            // will not treat it as due for unlocking.
                            if (host.Block.Who.Empty())
                                host.Block.UnlockDate = null;
                        }
                    }
                    else
                        errorMessage += $"Не найден host {blockInfo.HostId}; ";
                }

                success = true;
            }
            else if (HostIds == "")
                success = true;
            else
                return (false, "Ошибка HostGetter.UpdateHostBlockedBy: см. Логи консоли " + DateTime.Now.ToString("yy:MM:dd HH:mm:ss"));
        }
        else
            return (false, "workSpace is null");


        return (success, errorMessage);
    }

    public int Count()
    {
        return this.Data.Count;
    }

    public bool HasHostId(int hostId)
    {
        // Key lookup, so unlike GetHost by agent id it does not scan the values.
        return this.Data.ContainsKey(hostId);
    }

    /// <summary>
    /// Does nothing unless the workspace has the database enabled and a connection can be obtained;
    /// in that case ReloadNotify is not raised either. Replaces Data wholesale and sets each host's
    /// Licensed flag from the license manager. Unlike Update, it does not request licenses for
    /// hosts it finds.
    /// </summary>
    public async Task Reload()
    {
        if (this.workSpace != null && this.workSpace._dbe.dbEnabled )
        {
            using var con = await this.workSpace.PgEngine.GetConnectionInsistentlyAsync("HostBaseList.Reload","hostbaselist",3,1000,30);
            if(con.IsSuccess)
            {
                // Passing an empty id list asks HostGetter for every host, as the trailing comment
                // states.
                this.Data = new ConcurrentDictionary<int, HostBase>(await new HostGetter(this.workSpace.PgEngine).GetAllAsync("", con.Connection)); //для всех хостов

                foreach (var ho in this.Data)
                {
                    lock(locker)
                    {
                        var host = ho.Value;
                        host.Licensed = this.workSpace.LicenseGARVANEXManager.Unlimited || this.workSpace.LicensedHosts.Contains(host.HostId);
                    }
                }

                this.ReloadNotify?.Invoke(this, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.RELOAD, null, ""));
            }
        }
    }

    /// <summary>
    /// Works in three passes. First it stamps an UnlockDate on every locked host. Then it collects
    /// hosts that are past their UnlockDate and whose block task status qualifies. Finally it
    /// unlocks them in the database in batches and refreshes their block info. If no connection is
    /// available, the UnlockDates stay set in memory and nothing is unlocked until the next call.
    /// </summary>
    public async Task UpdateUnlockTime(int unlockHours)
    {
        if (this.workSpace != null)
        {
            if (unlockHours > 0)
            {
                string HostIds = "";

                string HostNames = "";
                int idx = 0;

                // UnlockDate is LockDate plus unlockHours, or now plus unlockHours when LockDate
                // is null. Example: a host locked at 10:00 with unlockHours 2 gets 12:00, and it
                // qualifies on any call at or after 12:00.
                this.Data.Values.Where(h => !h.Block.Who.Empty()).ToList().ForEach(h => { h.Block.UnlockDate = (h.Block.LockDate == null ? DateTime.Now : (DateTime)h.Block.LockDate).AddHours(unlockHours); });

                List<int> ids = new List<int>();

                // Only hosts whose status is TcsOccupied or has a numeric value of 4 or more are
                // collected.
                this.Data.Values.Where(h => (h.Block.UnlockDate != null && (DateTime)h.Block.UnlockDate <= DateTime.Now) //разблокировать только те, что просрочены
                                        && (h.Block.TaskStatus == Welletec.GARVANEX.Common.TaskCommandState.TcsOccupied || (int)h.Block.TaskStatus >= 4)).ToList().ForEach(h =>
                                    {
                                        idx++;

                                        // Only the first five names are kept, each prefixed with
                                        // ", ", which is why Substring(2) is applied later.
                                        if (idx <= 5)
                                        {
                                            HostNames += ", " + h.HostName;
                                        }

                                        ids.Add(h.HostId);
                                    });

                var cnt = ids.Count;
                var restCount = cnt;

                if (cnt > 0)
                {
                    using var con = await this.workSpace.PgEngine.GetConnectionAsync("HostBaseList.UpdateUnlockTime");
                    if (con.IsSuccess)
                    {
                        idx = 0;
                        foreach (var HostId in ids)
                        {
                            restCount--;
                            idx++;

                            HostIds += $",{HostId}";

                            // Flushes a batch on every 50th id and on the last id. Example: 120
                            // due hosts are unlocked in batches of 50, 50 and 20. Substring(1)
                            // drops the leading comma that each append adds.
                            if ((restCount <= 0) || (idx >= 50))
                            {
                                HostIds = HostIds.Substring(1);
                                await this.workSpace.PgEngine.UnlockHosts(unlockHours, HostIds, con);
                                await UpdateHostBlockedByAsync(HostIds);
                                HostIds = "";
                                idx = 0;
                            }
                        }

                        // Up to five hosts are logged and reported by name; for more, only the
                        // count is sent.
                        if (cnt <= 5)
                        {
                            logger?.LogInfo("HostBaseList Info: Автоматическая разблокировка пк id " + HostNames.Substring(2));

                            this.AutoUnlockedNotify?.Invoke(this, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_AUTOUNLOCKED, HostNames.Substring(2), "workSpace"));
                        }
                        else
                        {
                            logger?.LogInfo($"HostBaseList Info: Автоматическая разблокировка: {cnt} пк ");

                            this.AutoUnlockedNotify?.Invoke(this, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.HOST_AUTOUNLOCKED, cnt, "workSpace"));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The check and insert run under locker. An existing entry is never replaced, and a duplicate
    /// id is ignored without logging.
    /// </summary>
    public void Add(HostBase host)
    {
        lock(locker)
        {
            if (!this.Data.ContainsKey(host.HostId))
            {
                logger?.LogInfo($"В глобальный список ПК добавлен HostId {host.HostId} {host.HostFullName}");
                this.Data.TryAdd(host.HostId, host);
            }
        }
    }

    /// <summary>
    /// Merges a fresh database snapshot into the cache. A null or empty hosts argument means all
    /// hosts. Duplicate ids are removed, so [4, 4, 9] becomes "4,9". For cached hosts, only State,
    /// Busy, Block.Who, LockDate, TaskId and OrderNum are copied. notify controls only
    /// HostListChangedNotify; per-host state events are always raised.
    /// </summary>
    public async Task Update(string source, IEnumerable<int> hosts = null, bool notify = true)
    {
        // Records the current stage so that the error logs below show where a failure happened.
        string step = ""; //Для отладки

        if (await _updateSemaphore.WaitAsync(5000))
        {
            try
            {

                if (this.workSpace != null)
                {
                    string hostIds = "";
                    if (hosts != null)
                    {
                        if (hosts.Any())
                        {
                            foreach (var hostId in hosts.Distinct())
                                hostIds += $",{hostId}";

                            hostIds = hostIds.Substring(1);
                        }
                    }


                    // The label passed with the connection request includes the caller's source
                    // and the id list.
                    using var con = await this.workSpace.PgEngine.GetConnectionAsync("HostBaseList.Update(" + source + ") hosts " + hostIds);

                    if (con.IsSuccess)
                    {
                        step = "Перед получением из БД актуального списка ПК";

                        var newData = await new HostGetter(this.workSpace.PgEngine).GetAllAsync(hostIds, con.Connection);

                        int updatedCount = 0;
                        if (newData != null && newData.Values != null)
                        {
                            step = "Перед циклом по newData.Values";

                            foreach (var newDataHost in newData.Values)
                            {
                                step = "В цикле по newData.Values";

                                if (newDataHost != null)
                                {
                                    // Each host has its own try block, so one failing host is
                                    // logged and the loop continues with the rest.
                                    try
                                    {
                                        var HostUpdatedId = 0;

                                        step = "Перед GetHost";
                                        var host = GetHost(newDataHost.HostId);
                                        step = "После GetHost";

                                        if (host != null)
                                        {
                                            lock (locker)
                                            {
                                                step = $"Обновление данных для ПК {host.HostId} {host.HostFullName}: State && Busy";
                                                // A change in State, Busy or Block.Who marks the
                                                // host as updated. A change in OrderNum alone is
                                                // copied but raises no event.
                                                if ((newDataHost.State != host.State) || (host.Busy != newDataHost.Busy))
                                                {
                                                    host.State = newDataHost.State;
                                                    host.Busy = newDataHost.Busy;

                                                    HostUpdatedId = host.HostId;
                                                }

                                                step = $"Обновление данных для ПК {host.HostId} {host.HostFullName}: Who";
                                                if (!host.Block.Who.Equals(newDataHost.Block.Who))
                                                {
                                                    host.Block.Who = newDataHost.Block.Who;

                                                    host.Block.LockDate = newDataHost.Block.LockDate;
                                                    host.Block.TaskId = newDataHost.Block.TaskId;
                                                    
                                                    HostUpdatedId = host.HostId;
                                                }

                                                step = $"Обновление данных для ПК {host.HostId} {host.HostFullName}: Ordernum";
                                                if (host.OrderNum != newDataHost.OrderNum)
                                                {
                                                    host.OrderNum = newDataHost.OrderNum;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A host that is not cached is added, then a license
                                            // is requested for it, and it counts as updated so
                                            // listeners hear about it.
                                            step = $"Перед добавлением ПК {newDataHost.HostId} {newDataHost.HostFullName}";

                                            Add(newDataHost);

                                            step = $"ПК добавлен {newDataHost.HostId} {newDataHost.HostFullName}. Запрос лицензии.";

                                            this.workSpace.HostWantsLicense(newDataHost.HostId);

                                            step = $"Лицензия запрошена {newDataHost.HostId} {newDataHost.HostFullName}";

                                            HostUpdatedId = newDataHost.HostId;
                                            // The event below carries the new object, since host
                                            // was null for a new host.
                                            host = newDataHost;
                                        }

                                        if (HostUpdatedId > 0)
                                        {
                                            step = $"Будет отправлено сообщение об изменении ПК {HostUpdatedId}";

                                            updatedCount++;
                                            HostStateChangeNotify?.Invoke(this, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.STATE_CHANGED, host, "hostBaseList"));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        logger?.LogErrorPlus($"Ошибка при обновлении глобального списка ПК: {ex.Message} \n step {step} \n {ex.StackTrace}");
                                    }
                                }
                                else
                                {
                                    logger?.LogErrorPlus($"HostBaseList.Update ERROR: Чтение null из newData.Values ");
                                }
                            }

                            step = "Цикл по newData.Values завершен.";

                            step = "Часть 2. Сравниваем количество элементов текущего и актуального списков";

                            //Если мы не Обновляем только некоторые ПК
                            if ((string.IsNullOrEmpty(hostIds)) && (this.Data.Count != newData.Count))
                            {
                                List<int> delIds = new List<int>();
                                
                                lock (locker)
                                {
                                    step = "Цикл  по Data.Values";
                                    foreach (var oldHost in this.Data.Values)
                                    {
                                        step = "В цикле  по Data.Values";
                                        if (!newData.ContainsKey(oldHost.HostId)) //если пк отсутствует в новом списке
                                        {
                                            step = $"В список на удаление: {oldHost.HostId}";
                                            delIds.Add(oldHost.HostId);
                                        }
                                    }
                                    foreach (var id in delIds)
                                    {
                                        step = $"Удаление из HostBaseList.Data ПК {id}";
                                        logger?.LogInfo($"HostBaseList.Update: Удаление ПК {id} из глобального списка)");
                                        this.Data.TryRemove(id, out _);
                                    }
                                }

                                step = "Цикл удаления завершен";

                                // Licenses of dropped hosts are freed after the lock is released.
                                delIds.ForEach(id => { workSpace?.HostFreeLicense(id); });
                                if (delIds.Count() > 0 & notify)
                                {
                                    HostListChangedNotify?.Invoke(this, EventArgs.Empty);
                                }
                            }
                            else if (updatedCount > 0)
                            {
                                if (notify)
                                {
                                    HostListChangedNotify?.Invoke(this, EventArgs.Empty);
                                }
                            }
                        }
                        else
                        {
                            logger?.LogErrorPlus($"HostBaseList.Update ERROR: newData is null OR newData.Values is null");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.LogErrorPlus($"Ошибка при обновлении глобального списка ПК: {ex.Message} \n step{step} \n {ex.StackTrace}");
            }
            finally
            {
                _updateSemaphore.Release();
            }
        }
    }
    #region Helpers

    // Найти имя хоста по ID
    public string GetHostName(int HostId)
    {
        // Returns "Не найден" when the id is not cached; this is a linear scan over a snapshot of
        // the values.
        return this.Data.Values.ToList().Find(h => h.HostId == HostId)?.HostName ?? "Не найден";
    }
    #endregion

    #region по сообщениям от наблюдателей и воркспейса



    /// <summary>
    /// Acts only on pulses sent by ConsoleSettings with a positive task_autounlocked value. When
    /// IsAnybodyHere is true, hosts are unlocked one by one with notifications through
    /// UpdateUnlockTime. Otherwise every host is unlocked in the database with an empty id list,
    /// and then block info for all hosts is refreshed.
    /// </summary>
    private async void OnWorkSpacePulse(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (workSpace != null && sender != null)
        {
            if (sender is ConsoleSettings consoleSettings)
            {
                int unlockHours = consoleSettings.GetIntParameter("task_autounlocked");
                if (unlockHours > 0)
                {
                    if (this.workSpace.IsAnybodyHere())
                    {
                        await UpdateUnlockTime(unlockHours);
                    }
                    else
                    {
                        await this.workSpace.PgEngine.UnlockHosts(unlockHours, "");
                        await UpdateHostBlockedByAsync();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Needs a non-null sender and a DataEventArgs whose payload is an int group id. The id is
    /// removed from every cached host's inGroups, and the original sender and args are forwarded.
    /// </summary>
    private void OnRemovedGroup(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (sender != null && eArgs != null && eArgs is Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs e)
        {
            if (e.EventData is int groupId)
            {
                foreach (var h in this.Data.Values)
                {
                    h.inGroups.RemoveAll(i => i == groupId);
                }

                this.GroupRemovedNotify?.Invoke(sender, eArgs);
            }
        }
    }

    /// <summary>
    /// Needs a non-null sender, a non-empty cache and DataEventArgs. It refreshes block info for
    /// all hosts before re-raising the event, so listeners see the unlocked state.
    /// </summary>
    public async void OnAutoUnlockedNotify(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (workSpace != null && sender != null &&  this.Data.Count() > 0)
        {
            if (eArgs is Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs deArgs)
            {
                await UpdateHostBlockedByAsync();

                this.AutoUnlockedNotify?.Invoke(sender, eArgs);

                CommonData.ConsoleInfo("HostBaseList услышал событие 'Автоматическая разблокировка'", LogLevel.Information);
            }
        }
    }
    /// <summary>
    /// Returns the cached ids joined by commas in dictionary enumeration order, or an empty string
    /// when the cache is empty.
    /// </summary>
    public string GetHostIDs()
    {
        var idsHosts = "";

        if (this.Data.Count() > 0)
        {
            foreach (var host in this.Data.Values)
            {
                if (idsHosts != "") idsHosts += ",";
                idsHosts += $"{host.HostId}";
            }
        }

        return idsHosts;
    }

    /// <summary>
    /// An int payload above zero re-reads that host and forwards the event; the handler returns
    /// whether or not the re-read succeeds. A set of (hostId, taskId, orderNumber) tuples triggers
    /// an Update limited to those distinct hosts. Any other payload, an uncached host or no free
    /// pool slot within 10 seconds ends in a full Update.
    /// </summary>
    public async void OnHostTaskResultStatusChanged(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        int hostId = 0;

        if (workSpace != null && eArgs != null)
        {
            if (eArgs is Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs deArgs)
            {
                if (await _semaphorePool.TryAcquireAsync(10000))
                {
                    try
                    {
                        if (deArgs.EventData is int HostId && HostId > 0)
                        {
                            hostId = HostId;

                            var host = this.GetHost(HostId);

                            if (host != null)
                            {
                                var result = await host.UpdateFromDBAsync(this.workSpace.PgEngine);

                                if (result.Item1)
                                {
                                    host.My(true);

                                    this.HostTaskResultChangedNotify?.Invoke(sender, eArgs);
                                }
                                else
                                {
                                    var errMsg = "HostBaseList.OnHostTaskCommandStatusChanged.error: " + result.Item2;

                                    CommonData.LogErrorPlus(errMsg);
                                }

                                return;
                            }
                        }
                        else if (deArgs.EventData is HashSet<(int hostId, int taskId, int orderNumber)> results)
                        {
                            var hosts = results.Select(r => r.hostId).Distinct().ToList();

                            // This partial Update runs while the pool slot is still held.
                            await Update($"Уведомление от монитора HostTaskCommandStateChangedNotify {hostId}", hosts, true);

                            return;
                        }
                    }
                    finally
                    {
                        // The slot is released on every path, including the early returns inside
                        // the try.
                        _semaphorePool.Release(1);
                    }
                }
            }
        }

        await Update($"Уведомление от монитора HostTaskCommandStateChangedNotify {hostId}", null, true);
    }

    /// <summary>
    /// With an unlimited license, every host is marked licensed. Otherwise the sender must be an
    /// int: 0 rechecks every host against LicensedHosts, and any other value rechecks only that
    /// host. A non-int sender is logged as an error, but LicenseNotify is still raised on every
    /// path.
    /// </summary>
    private async void OnLicense(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (workSpace.LicenseGARVANEXManager.Unlimited)
        {
            foreach (var host in this.Data.Values)
            {
                host.Licensed = true;
            }
            logger?.LogInfo("Всем пк предоставлены лицензии");
        }
        else
        {
            if (sender != null && sender is int hostId)
            {
                //Если hostId = 0 - для всех пк - переанализ лицензии
                if (hostId == 0)
                {
                    foreach (var host in this.Data.Values)
                    {
                        bool licensed = this.workSpace.LicensedHosts.Contains(host.HostId);
                        if (host.Licensed != licensed)
                        {
                            host.Licensed = licensed;
                        }
                    }
                }
                else
                {
                    var host = this.GetHost(hostId);
                    if (host != null)
                    {
                        bool licensed = this.workSpace.LicensedHosts.Contains(host.HostId);
                        if (host.Licensed != licensed)
                        {
                            host.Licensed = licensed;
                        }
                    }
                }
            }
            else
            {
                logger?.LogError("HostBaseList.OnLicense ERROR: Неверный параметр sender (Ожидается int) ");
            }
        }
        this.LicenseNotify?.Invoke(sender, eArgs);
    }

    /// <summary>
    /// Needs a non-null sender and a DataEventArgs whose payload is a cached host id; in that case
    /// it calls My(true) on the host.
    /// </summary>
    public void OnHostNotify(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (sender != null && eArgs != null && eArgs is Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs a)
        {
            if (a.EventData is int hostId)
            {
                HostBase host = GetHost(hostId);
                if (host != null)
                    host.My(true);
            }
        }
    }

    /// <summary>
    /// Handles only AGENT_MESSAGE senders whose type is "monitor", for hosts found by agent id. The
    /// reply "you" sets My(true) and stores this console's DNS name as the monitor. Any other reply
    /// sets My to whether it matches this console's DNS name (case-insensitive) or its IP address
    /// (exact match). The event sender is the host id.
    /// </summary>
    public void OnSomeAgentNotify(object sender, EventArgs eArgs)     //Use Agent-s data
    {
        if (_isDisposed)
            return;

        if (sender != null && sender is AGENT_MESSAGE am)
        {
            HostBase Host = GetHost(am.AgentId);
            if (Host != null)
            {
                if (am.MessageType == "monitor")
                {
                    Host.Monitor = am.Message;
                    if (am.Message == "you")
                    {
                        Host.My(true);
                        Host.Monitor = this.workSpace.MyDNSName;
                    }
                    else
                        Host.My(am.Message.Equals(this.workSpace.MyDNSName, StringComparison.OrdinalIgnoreCase) || am.Message.Equals(CommonData.IPAddress));
                    this.HostMonitorChangedNotify?.Invoke(Host.HostId,new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.AGENT_MONITOR, am, "HostBaseList"));
                }
            }
        }
    }

    /// <summary>
    /// Handles only GetSysInfo callbacks for cached hosts. After a successful re-read, the host
    /// gets a cold-start attempt if it is Lost and is then marked with My(true).
    /// </summary>
    public async void OnGetSysInfoNotify(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        if (sender != null && sender is CONSOLECALLBACK callback && callback.Type == ConsoleCallbackType.GetSysInfo)
        {
            var host = GetHost(callback.HostId);
            if (host != null)
            {                                
                var result = await host.UpdateFromDBAsync(this.workSpace.PgEngine);

                if (result.Item1)
                {
                    VivifyHost(host);
                    host.My(true);
                }
                else
                {
                    var errMsg = "HostBaseList.OnGetSysInfoNotify.UpdateFromDB.error: " + result.Item2;
                    CommonData.LogErrorPlus(errMsg);
                }
            }
        }
    }

    /// <summary>
    /// Only a host in the Lost state is contacted. A ColdStart task is sent through the console's
    /// Proto actor system to the agent dispatcher at the host's full name and fixed port.
    /// </summary>
    public void VivifyHost(HostBase host)
    {
        if (host.State == HostState.Lost)
            Program._console.Send(PID.FromAddress(host.HostFullName + ":7181", "$1/AgentMessageDispather"), new SIMPLE_TASK() { Type = CommandType.ColdStart });
    }

    /// <summary>
    /// The sender must be a CONSOLECALLBACK. If the host is cached and its re-read succeeds, the
    /// handler forwards the event and returns. A failed re-read, an uncached host, another sender
    /// type or no free slot within 30 seconds all end in a full Update, which runs after the slot
    /// is released.
    /// </summary>
    public async void OnHostAgentIdChanged(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        int hostId = 0;

        if (workSpace != null && eArgs != null)
        {
            if (await _semaphorePool.TryAcquireAsync(30000))
            {
                try
                {
                    if (sender != null && sender is CONSOLECALLBACK callback)
                    {
                        hostId = callback.HostId;

                        var host = this.GetHost(hostId);

                        if (host != null)
                        {
                            var result = await host.UpdateFromDBAsync(this.workSpace.PgEngine);

                            if (result.Item1)
                            {
                                host.My(true);

                                this.HostAgentIdChangeNotify?.Invoke(sender, eArgs);

                                return;
                            }
                            else
                            {
                                CommonData.LogErrorPlus("HostBaseList.OnHostStateChanged.error: " + result.Item2);
                            }
                        }
                    }
                }
                finally
                {
                    _semaphorePool.Release(1);
                }
            }
        }

        await Update($"Уведомление от монитора HostAgentIdChanged {hostId}", null, true);
    }

    /// <summary>
    /// Returns at once and does the work on the thread pool, so the notifier is not held. A
    /// CONSOLECALLBACK sender re-reads that host. Otherwise an int payload re-reads the host, and a
    /// set of (hostId, orderNumber) tuples triggers a partial Update. Other payloads, uncached
    /// hosts and failed re-reads end in a full Update inside the slot. If no slot is free within 5
    /// seconds, the event is dropped.
    /// </summary>
    public void OnHostStateChanged(object sender, EventArgs eArgs)
    {
        if (_isDisposed)
            return;

        int hostId = 0;
        
        _ = Task.Run(async () =>
        {
            if (workSpace != null)
            {
                if (await _semaphorePool.TryAcquireAsync(5000))
                {
                    try
                    {
                        if (sender != null && sender is CONSOLECALLBACK callback)
                        {
                            hostId = callback.HostId;

                            var host = this.GetHost(hostId);

                            if (host != null)
                            {
                                var result = await host.UpdateFromDBAsync(this.workSpace.PgEngine);

                                if (result.Item1)
                                {
                                    host.My(true);

                                    // For callback events the host object is the event sender; the
                                    // int-payload path below sends the host id instead.
                                    this.HostStateChangeNotify?.Invoke(host, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.STATE_CHANGED, host, "monitor"));

                                    return;
                                }
                            }
                        }
                        else
                        {
                            int _hostId;

                            if (eArgs is Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs devArgs)
                            {
                                if (devArgs != null && devArgs.EventData != null)
                                {
                                    if (devArgs.EventData is int)
                                    {
                                        _hostId = (int)devArgs.EventData;
                                        
                                        hostId = _hostId;

                                        var host = this.GetHost(hostId);
                                        
                                        if (host != null)
                                        {
                                            var result = await host.UpdateFromDBAsync(this.workSpace.PgEngine);

                                            if (result.Item1)
                                            {
                                                host.My(true);

                                                this.HostStateChangeNotify?.Invoke(hostId, new Welletec.GARVANEX.Console.ConsoleCommon.DataEventArgs(Welletec.GARVANEX.Console.ConsoleCommon.INTERNAL_EVENT.STATE_CHANGED, host, "monitor"));

                                                return;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // This path expects two-element tuples, unlike the
                                        // three-element set in OnHostTaskResultStatusChanged; a
                                        // set of any other type falls through to a full Update.
                                        var results = devArgs.EventData as HashSet<(int hostId, int orderNumber)>;

                                        if (results != null)
                                        {
                                            var hosts = results.Select(r => r.hostId).ToList();

                                            await Update($"Уведомление от монитора HostStateChangeNotify", hosts, true);

                                            return;
                                        }
                                    }
                                }
                            }
                        }

                        await Update($"Уведомление от монитора HostStateChangeNotify {hostId}", null, true);
                    }
                    finally
                    {
                        _semaphorePool.Release(1);
                    }
                }
            }
        });
    }

    #endregion


}
