using Welletec.GARVANEX.Common.Metrics;
using Microsoft.CSharp;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Welletec.GARVANEX.Common.Regulator.TicketManager2;

/// <summary>
/// T is the owner type handed to the group managers when tickets are requested and looked up; K is
/// only passed through to the parameter and ticket types.
/// </summary>
public class ProvidedGroupManager<T,K> : IDisposable where T : IEquatable<T>
{
    /// <summary>
    /// Set and cleared by the resize methods; ResizeGroupLimits raises TooFewTicketsNotify(false)
    /// only when this was true, so the all-clear event fires once per shortage rather than on every
    /// resize.
    /// </summary>
    private bool _ticketShortage = false; //признак, что количества билетов по минимальным количествам недостаточно
    private ILoggerFactory? _loggerFactory;
    private bool _variableActorPool;
    private ILogger? _logger;
    private int _totalLimits;//общее количество создаваемых билетов для всех групп (для всех менеджеров)
    /// <summary>
    /// Sum of the Overflow counts of all groups not marked IsRemove, recomputed from zero at the
    /// start of Resize and ResizeGroupLimitsWrong; ResizeGroupLimits does not use it.
    /// </summary>
    private int _overflowInAllGroups;
    /// <summary>
    /// Checked at the start of most members; Dispose(bool) sets it only after the lock and the
    /// group managers have been disposed.
    /// </summary>
    private bool _disposed;
    /// <summary>
    /// Gates the per-ticket information logs in GetTicket, GetTicketAsync and ReturnTicket;
    /// warnings and resize logs are written regardless.
    /// </summary>
    public bool ManyLogs { get; set; }
    /// <summary>
    /// Builds a text table without taking the lock; for a group "A" with Percent 25, Size 12 and
    /// MinimumSize 2 it appends "A: 25% 12[2]", and the common group's line starts with ": ". After
    /// Dispose only the header is returned.
    /// </summary>
    public string GroupsInfo
    {
        get
        {
            string rezult = "Reserved:";
            if (!_disposed)
            {
                rezult += "\n----------------------------";
                foreach (var g in _groups)
                {
                    rezult += $"\n{g.Key}: {g.Value.Percent}% {g.Value.Size}[{g.Value.MinimumSize}]";
                }
                rezult += "\n----------------------------";
            }
            return rezult;
        }
    }
    /// <summary>
    /// Every assignment triggers a full resize, even when the value is unchanged; after Dispose the
    /// resize itself returns early.
    /// </summary>
    public int TotalLimits
    {
        get{ return _totalLimits; }
        set
        {
            _totalLimits = value;
            ResizeGroups();
        }
    }
    /// <summary>
    /// Sums busy tickets across every group in the dictionary, including groups marked for removal
    /// that have not yet been purged.
    /// </summary>
    public int BusyTicketCount
    {
        get
        {
            if (_disposed) return 0;
            // The flag makes the finally block exit only a lock that was actually entered, so an
            // exception from EnterReadLock does not lead to a second exception from ExitReadLock.
            bool lockTaken = false;
            try
            {
                _rwlock.EnterReadLock();
                lockTaken = true;
                int count = 0;
                foreach (var group in _groups.Values)
                {
                    count +=group.TicketManager.BusyTicketCount;
                }
                return count;
            }
            finally
            {
                if (lockTaken)
                    _rwlock.ExitReadLock();
            }
        }
    }
    /// <summary>
    /// Same read-locked summation as BusyTicketCount, over each group manager's
    /// AvailableTicketCount.
    /// </summary>
    public int AvailTicketCount
    {
        get
        {
            if (_disposed) return 0;
            bool lockTaken = false;
            try
            {
                _rwlock.EnterReadLock();
                lockTaken = true;
                int count = 0;
                foreach (var group in _groups.Values)
                {
                    count += group.TicketManager.AvailableTicketCount;
                }
                return count;
            }
            finally
            {
                if (lockTaken)
                    _rwlock.ExitReadLock();
            }
        }
    }
    

    /// <summary>
    /// GroupSizeChangedNotify is raised with the group name as sender and TooFewTicketsNotify with
    /// a boxed bool (true when a shortage starts, false when it clears); both are raised while the
    /// write lock is held, so handlers block other threads using this manager.
    /// </summary>
    public event EventHandler<GroupSizeEventArgs>? GroupSizeChangedNotify;
    public event EventHandler? TooFewTicketsNotify;

    /// <summary>
    /// The parameters the common group was built from and that GetCurentParametrs hands back.
    /// </summary>
    private readonly ProvidedTicketManagerParametrs<K> _parametrsDefault;

    /// <summary>
    /// The key "" is the common group; ResizeGroupLimits, ResizeGroupLimitsWrong and NewGroupSize
    /// index _groups[""] directly and rely on that entry being present.
    /// </summary>
    private Dictionary<string, TicketManagerWrapper<T,K>> _groups = new Dictionary<string, TicketManagerWrapper<T, K>>();
    /// <summary>
    /// Recursion support is needed because methods holding the write lock call ResizeGroupLimits
    /// and RemoveGroupNow, which enter the write lock again on the same thread, and
    /// CheckGroupForRemove goes from upgradeable to write mode and then re-enters write mode.
    /// </summary>
    private ReaderWriterLockSlim _rwlock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
    /// <summary>
    /// TotalLimits is stored before the common group is added, so the first resize run by AddGroup
    /// already splits the real budget.
    /// </summary>
    public ProvidedGroupManager(ILoggerFactory? loggerFactory,
        int StartTotalLimit,
        ProvidedTicketManagerParametrs<K> parametrs,
        bool variableActorPool = false)
    {
        _loggerFactory = loggerFactory;
        _variableActorPool = variableActorPool;
        _logger = _loggerFactory?.CreateLogger<ProvidedGroupManager<T, K>>();
        _totalLimits = StartTotalLimit;
        _parametrsDefault = parametrs;
        // The common group gets percent 100 (so MaxPercent 100), minimum size 1 and Invader.Min,
        // so one ticket is created for it at construction time.
        AddGroup("", parametrs, 100, 1, false, Invader.Min);
    }
    /// <summary>
    /// Returns a fresh object on every call, so callers can change it freely;
    /// ImmutableMinTicketCount is later overwritten by AddGroup with the group's minimum size
    /// anyway.
    /// </summary>
    public static ProvidedTicketManagerParametrs<K> GetDefaultParametrs()
    {
        return new ProvidedTicketManagerParametrs<K>
        {
            TicketLiveTimeSeconds = 30,
            DesiredTicketCount = 10,
            DeleteTicketReturnedOnTimer = false,
            ImmutableMinTicketCount = 0,                 // No minimum by default
            DowntimeInSecond = 0,
            loggerFactory = null
        };
    }
    public ProvidedTicketManagerParametrs<K> GetCurentParametrs()
    {
        return _parametrsDefault;
    }

    /// <summary>
    /// Adds min(Size, MinimumSize) per group, so a group currently sized below its minimum counts
    /// only what it has: Size 3 with MinimumSize 5 contributes 3. Runs without the lock and
    /// includes groups marked for removal.
    /// </summary>
    public int GetTotalMinimumSize()
    {
        if (_disposed) return 0;
        int sum = 0;
        foreach(var value in _groups.Values)
        {
            sum += Math.Min(value.Size, value.MinimumSize);
        }
        return sum;
    }
    /// <summary>
    /// A name already present is ignored without any update; otherwise the group is added, every
    /// size is recomputed, and the group's manager is prefilled according to createObjStrategy, all
    /// under the write lock.
    /// </summary>
    public void AddGroup(string groupName, 
        ProvidedTicketManagerParametrs<K> parametrs, 
        double percent, 
        int minimumSize = 0,
        bool isCanUseCommonGroup = false, 
        Invader createObjStrategy = Invader.None)
    {
        if (_disposed)
            return;

        bool lockTaken = false;
        try
        {
            _rwlock.EnterWriteLock();
            lockTaken = true;

            if (!_groups.ContainsKey(groupName))
            {
                // Writes the group's minimum into the parameter object the caller supplied before
                // the wrapper is built from it.
                parametrs.ImmutableMinTicketCount = minimumSize;

                // Percent starts at half the requested value while MaxPercent keeps the full
                // value, so NewGroupSize can later raise the share up to the requested percent.
                var manager = new TicketManagerWrapper<T, K>(parametrs)
                {
                    MinimumSize = minimumSize,      //если группа будет перемещаться между разными баллонами, 
                                                    //то этот размер будет меняться в соответствии с загрузкой
                    BaseMinimumSize = minimumSize,  //а это постоянный размер - его будут пытаться поддерживать все группы
                    MaxSize = parametrs.DesiredTicketCount, //размер берётся из параметров
                    //минимальный размер групп уже выделен из общего Limit,isCanUseCommonGroup поэтому эти группы можно сразу не учитывать в Resize.
                    Percent = percent / 2,  
                    MinPercent = 0,
                    MaxPercent = percent,
                    GroupName = groupName,
                    IsCanUseCommonGroup = isCanUseCommonGroup,
                    CreateObjStrategy = createObjStrategy
                };
                
                // The group is inserted before ResizeGroups so that the recalculation already
                // includes it and its size is set before any tickets are created.
                _groups[groupName] = manager;
                ResizeGroups();// перерасчёт размера
                _logger?.LogInfo($"----GroupManager---- " +
                        $"****** Группа '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}' СОЗДАНА. " +
                        $"Стратегия создания: {manager.CreateObjStrategy}  *******");
                // Chooses how many tickets to create up front; each failed CreateTicket is logged
                // and the loop continues, so every planned attempt is made.
                switch (manager.CreateObjStrategy)
                {
                    // Returning inside the try still runs the finally block, so the write lock is
                    // released.
                    case Invader.None:return;
                    case Invader.Min:
                        {
                            for (int i = 0; i < manager.MinimumSize; i++)
                            {
                                if (!manager.TicketManager.CreateTicket("AddGroup"+ groupName + "(Invader.Min)"))
                                {
                                    _logger?.LogWarning($"----GroupManager <AddGroup> ---- " +
                                        $"Неудалось создать билет в группе '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}'. " +
                                        $"Стратегия создания: {manager.CreateObjStrategy} ");
                                }
                            }
                            break;
                        }
                    case Invader.Midle:
                        {
                            // Midpoint between maximum and minimum with integer division: MaxSize
                            // 10 and MinimumSize 3 give (10 + 3) / 2 = 6 tickets.
                            for (int i = 0; i < (manager.MaxSize + manager.MinimumSize) / 2; i++)
                            {
                                if (!manager.TicketManager.CreateTicket("AddGroup" + groupName + "(Invader.Midle)"))
                                {
                                    _logger?.LogWarning($"----GroupManager <AddGroup> ---- " +
                                        $"Не удалось создать билет в группе '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}'. " +
                                        $"Стратегия создания: {manager.CreateObjStrategy} ");
                                }
                            }

                            break;
                        }
                    case Invader.Max:
                        {
                            for (int i = 0; i < manager.MaxSize; i++)
                            {
                                if (!manager.TicketManager.CreateTicket("AddGroup" + groupName + "(Invader.Max)"))
                                {
                                    _logger?.LogWarning($"----GroupManager <AddGroup> ---- " +
                                        $"Не удалось создать билет в группе '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}'. " +
                                        $"Стратегия создания: {manager.CreateObjStrategy} ");
                                }
                            }
                            break;
                        }
                }
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitWriteLock(); 
        }
    }

    /// <summary>
    /// lastQueueSize is not passed on; the result comes from SimpleGroupSize.
    /// </summary>
    public (int DesiredTicketCount, int AvailableTicketCount) GetGroupSize(string groupName, int lastQueueSize = 0)
    {
        return SimpleGroupSize(groupName);
    }

    /// <summary>
    /// Reads without the lock or a disposed check; a named group is reported with half of the
    /// common group's desired count added, e.g. common desired 9 and group desired 4 give (4 + 9 /
    /// 2) = 8. An unknown name gives (0, 0), and the common group gets no bonus for itself.
    /// </summary>
    private (int DesiredTicketCount, int AvailableTicketCount) SimpleGroupSize(string groupName)
    {
        using (MonitorMetrics.MethodMonitoringMetrics.MeasureProcessingTime("ProvidedGroupManager_SimpleGroupSize"))
        {
            int commonSize = 0;
            if (groupName != "" && _groups.TryGetValue("", out TicketManagerWrapper<T, K>? commonGroup))
            {
                commonSize = commonGroup.TicketManager.DesiredTicketCount / 2;
            }
            if (_groups.TryGetValue(groupName, out TicketManagerWrapper<T, K>? group))
            {
                return (group.TicketManager.DesiredTicketCount + commonSize,
                        group.TicketManager.AvailableTicketCount);
            }
            return (0, 0);
        }
    }
    /// <summary>
    /// Rebalances group percents from reported queue lengths and resizes only if a percent moved,
    /// holding an upgradeable read lock throughout and the write lock while percents change.
    /// </summary>
    private (int DesiredTicketCount, int AvailableTicketCount) NewGroupSize(string groupName, int lastQueueSize)
    {
        if (_disposed) return (0, 0);
        using (MonitorMetrics.MethodMonitoringMetrics.MeasureProcessingTime("ProvidedGroupManager_NewGroupSize"))
        {
            bool lockTaken = false;
            try
            {
                _rwlock.EnterUpgradeableReadLock(); // Сначала получаем блокировку на чтение
                lockTaken = true;
                if (_groups.ContainsKey(groupName))
                {
                    bool lockTaken2 = false;
                    try
                    {
                        _rwlock.EnterWriteLock();
                        lockTaken2 = true;
                        // A value of -1 keeps the group's previously recorded queue size.
                        _groups[groupName].LastQueueSize = (lastQueueSize == -1 ? _groups[groupName].LastQueueSize : lastQueueSize);
                        //если в основной группе нет занятых билетов, то фигурантам нет смысла переходить иначе распределим percent между групами
                        bool resize = false;
                        // Group names sorted by ascending queue size; OrderBy is stable, so ties
                        // keep dictionary order.
                        var lst = _groups
                                .OrderBy(g => g.Value.LastQueueSize)
                                .Select(g => g.Key)
                                .ToList();
                        // When no group has anything queued, the common group takes its full share
                        // (the int-truncated MaxPercent, capped at 100) and every named group
                        // drops to its MinPercent.
                        if (_groups.All(g => g.Value.LastQueueSize == 0))
                        {
                            //перенесём всех в основную группу
                            var val = (int)Math.Min(100, _groups[""].MaxPercent);
                            if (_groups[""].Percent != val)
                            {
                                _groups[""].Percent = val;
                                resize = true;
                            }
                            foreach (var group in _groups.Where(g => g.Key != ""))
                            {
                                if (group.Value.Percent != group.Value.MinPercent)
                                {
                                    group.Value.Percent = group.Value.MinPercent;
                                    resize = true;
                                }
                            }
                        }
                        else
                        {

                            // A group whose queue exceeds its MinimumSize moves by i - Count / 2,
                            // so with three groups the shortest queue loses 1, the middle one
                            // keeps its percent and the longest gains 1, clamped to [MinPercent,
                            // MaxPercent]; a group at or under its minimum falls straight to
                            // MinPercent.
                            for (int i = 0; i < lst.Count; i++)
                            {
                                var key = lst[i];
                                var b = _groups[key].Percent;
                                if (_groups[key].LastQueueSize > _groups[key].MinimumSize)
                                {
                                    _groups[key].Percent += i - lst.Count / 2;
                                    _groups[key].Percent = Math.Clamp(_groups[key].Percent, _groups[key].MinPercent, _groups[key].MaxPercent);
                                }
                                else if (_groups[key].Percent > _groups[key].MinPercent)
                                    _groups[key].Percent = _groups[key].MinPercent;
                                // Any change in any group is enough to request one resize after
                                // the loop.
                                if (b != _groups[key].Percent)
                                    resize = true;
                            }
                        }
                        if (resize)
                            ResizeGroups();
                    }
                    finally 
                    { 
                        if (lockTaken2) 
                            _rwlock.ExitWriteLock(); 
                    }
                    // Read after the write lock is released but while the upgradeable lock is
                    // still held, so no other thread can take the write lock and remove the group
                    // in between.
                    return (_groups[groupName].TicketManager.DesiredTicketCount, _groups[groupName].TicketManager.AvailableTicketCount);
                }
            }
            finally 
            { 
                if (lockTaken) 
                    _rwlock.ExitUpgradeableReadLock(); 
            }
            return (0, 0);
        }
    }
    /// <summary>
    /// Only marks the group: it stops handing out tickets at once, while disposal and removal from
    /// the dictionary happen later in CheckGroupForRemove. An unknown name does nothing.
    /// </summary>
    public void RemoveGroup(string groupName)
    {
        if (_disposed)
            return;

        bool lockTaken = false;
        try
        {
            _rwlock.EnterWriteLock();
            lockTaken = true;

            if (_groups.TryGetValue(groupName, out TicketManagerWrapper<T, K>? tmWrapper)
                    && tmWrapper != null)
            {
                tmWrapper.IsRemove = true;
                ResizeGroups();
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitWriteLock(); 
        }
    }
    /// <summary>
    /// Disposes the group's ticket manager, drops the entry and recomputes sizes so the remaining
    /// budget is redistributed; when called from CheckGroupForRemove it re-enters a write lock
    /// already held by this thread.
    /// </summary>
    private void RemoveGroupNow(string groupName) //не вызывается из вне
    {
        if (_disposed)
            return;

        bool lockTaken = false;
        try
        {
            _rwlock.EnterWriteLock();
            lockTaken = true;

            if (_groups.TryGetValue(groupName, out TicketManagerWrapper<T, K>? tmWrapper)
                    && tmWrapper != null)
            {
                tmWrapper.TicketManager.Dispose();
                _groups.Remove(groupName);
                ResizeGroups();
                _logger?.LogInfo($"----GroupManager---- "+
                                       $"****** Группа '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}' УДАЛЕНА  *******");
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitWriteLock(); 
        }
    }

    /// <summary>
    /// Looks only in the named group's manager; unlike GetTicket there is no fallback to the common
    /// group, so an unknown name returns null.
    /// </summary>
    public ProvidedTicket<T, K>? FindTicket(string groupName, T key)
    {
        if (_disposed) return null;
        bool lockTaken = false;
        try
        {
            _rwlock.EnterReadLock();
            lockTaken = true;
            if (_groups.TryGetValue(groupName, out TicketManagerWrapper<T, K>? tmWrapper))
                return tmWrapper.TicketManager.FindTicket(key);
            else
                return null;
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitReadLock(); 
        }
    }

    /// <summary>
    /// Routes the ticket by the GroupName that GetTicket or GetTicketAsync stamped on it; if that
    /// group no longer exists, the ticket is disposed instead of being returned.
    /// </summary>
    public void ReturnTicket(ProvidedTicket<T, K>? ticket)
    {
        if (_disposed) return;
        if (ticket == null) return;

        bool lockTaken = false;
        try
        {
            _rwlock.EnterReadLock();
            lockTaken = true;

            if (_groups.TryGetValue(ticket.GroupName, out TicketManagerWrapper<T, K>? tmWrapper) 
                && tmWrapper != null)
            {
                if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Вернули билет #{ticket.TiketNumber}" +
                                                    $" для группы '{(string.IsNullOrEmpty(ticket.GroupName) ? "Общая" : ticket.GroupName)}', " +
                                                    $"пользователь: '{ticket.TiketOwner}'");

                tmWrapper.TicketManager.ReturnTicket(ticket);
            }
            else
            {
                _logger?.LogWarning("----GroupManager---- " +
                    "Не найден менеджер для возврата билета! Билет будет уничтожен.");
                ticket.Dispose();
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitReadLock(); 
        }

        // Called after the read lock is released, because a thread holding a read lock on a
        // ReaderWriterLockSlim is not allowed to enter upgradeable or write mode.
        CheckGroupForRemove();
    }

    /// <summary>
    /// Names are collected first and removed afterwards because removing dictionary entries while
    /// enumerating the same dictionary would invalidate the enumeration.
    /// </summary>
    private void CheckGroupForRemove()
    {
        if (_disposed) return;

        bool lockTaken = false;
        try
        {
            _rwlock.EnterUpgradeableReadLock();
            lockTaken = true;

            List<string> gropsForRemove= new List<string>();
            foreach (var keyWrapper in _groups)
            {
                // A group is purged only when it is both marked for removal and reports that it
                // can be removed.
                if (keyWrapper.Value.IsRemove&&keyWrapper.Value.IsCanRemove) gropsForRemove.Add(keyWrapper.Key);
            }
            if (gropsForRemove.Count> 0)
            {
                bool lockTaken2 = false;
                try
                {
                    _rwlock.EnterWriteLock();
                    lockTaken2 = true;

                    foreach (var groupNameForRemove in gropsForRemove)
                    {
                        RemoveGroupNow(groupNameForRemove);
                    }
                    // Returning here still runs both finally blocks, releasing the write lock and
                    // then the upgradeable lock.
                    return;
                }
                finally 
                { 
                    if (lockTaken2) 
                        _rwlock.ExitWriteLock(); 
                }
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitUpgradeableReadLock(); 
        }
    }

    /// <summary>
    /// An unknown group name falls back to the common group; a group marked for removal yields
    /// null; a failed request on a named group may be retried once on the common group if the group
    /// allows it.
    /// </summary>
    public ProvidedTicket<T, K>? GetTicket(string groupName, T newOwner,string source)
    {
        if (_disposed) return null;
        TicketManagerWrapper<T, K>? groupManager = null;
        bool lockTaken = false;
        try
        {
            _rwlock.EnterReadLock();
            lockTaken = true;

            //найдём менеджера для новой группы
            if (!_groups.TryGetValue(groupName, out groupManager))
            {
                //если группа не найдена, то будем использовать основную группу менеджеров
                if(ManyLogs)
                    _logger?.LogWarning($"----GroupManager---- Группа '{groupName}' НЕ НАЙДЕНА, билет будет запрошен в общей группе!");
                // The name itself is replaced, so the recheck after the request and the GroupName
                // stamped on the ticket both refer to the common group.
                groupName = "";
                if(!_groups.TryGetValue(groupName, out groupManager))
                {
                    return null;
                }
                
            }
            if (groupManager.IsRemove)
            {
                return null;
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitReadLock(); 
        }
        // The request is made outside the lock so a slow ticket manager does not block writers
        // such as AddGroup or resizing.
        ProvidedTicket<T, K>? ticket = groupManager.TicketManager.TryGetTicket(newOwner,source,10);
        if (ticket != null && ticket.IsValid)
        {
            bool lockTaken2 = false;
            try
            {
                // Between lookup and issue the group may have been removed, or removed and added
                // again as a new wrapper; reference equality catches both cases.
                _rwlock.EnterReadLock();
                lockTaken2 = true;
                // Дополнительная проверка актуальности группы
                if (!_groups.TryGetValue(groupName, out var currentManagerC) ||
                        !ReferenceEquals(currentManagerC, groupManager))
                {
                    Console.WriteLine("Ошибка при получении билета.");
                    // The ticket goes back to the manager it came from and the method ends by
                    // returning null through the final log line.
                    groupManager.TicketManager.ReturnTicket(ticket);
                    ticket = null;
                }
                else
                {
                    // Stamping the name lets ReturnTicket find the right manager later.
                    ticket.GroupName = groupName;
                    if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Выдан билет #{ticket.TiketNumber} " +
                                                        $"для группы '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}', " +
                                                        $"пользователь: '{ticket.TiketOwner}'");
                    if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Билетов в группе " +
                        $"'{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}': {groupManager.Size}, " +
                                    $"Manager: B:{groupManager.TicketManager.BusyTicketCount}/A:{groupManager.TicketManager.AvailableTicketCount}/AQ:{groupManager.TicketManager.ActualQuantity}/D:{groupManager.TicketManager.DesiredTicketCount}");


                    return ticket;
                }
            }
            finally 
            { 
                if (lockTaken2) 
                    _rwlock?.ExitReadLock(); 
            }
        }
        else if (groupName != "" && groupManager.IsCanUseCommonGroup)
        {
            // Reached only for a named group allowed to borrow from the common group, when its own
            // manager gave null or a ticket that failed IsValid.
            Console.WriteLine($"Попытка получить билет в общей группе. Исходная группа: {groupName}");
            //Получение билета из основной группы (т.е. будет использован основной менеджер).
            //Эта логика добавлена для полноты алгоритма, но в текущей реализации не сработает, т.к. при регистрации 
            //заблокированного фигуранта билета может и не оказаться в основной группе. 
            //Срабатывает только нормально разблокированного фигуранта, но в этом случае нет причин,
            //чтобы его отправлять в основную группу. Этот код мог бы работать, если бы были разные основные групы для
            //разных серверов. И при создании заблокированного фигуранта , ему бы присваивался билет из основной группы разблокированных
            if (_groups.TryGetValue("", out var managerToBegin) 
                && managerToBegin.TicketManager.DesiredTicketCount - managerToBegin.TicketManager.BusyTicketCount <= managerToBegin.MinimumSize)
            {   
                // Borrowing is refused when the common group's unused desired capacity is no more
                // than its minimum: desired 10, busy 9 and MinimumSize 1 give 1 <= 1, so the
                // group's own result is returned as is.
                Console.WriteLine("В общей группе слишком мало свободных билетов.");
                return ticket;
            }
            // The recursive call uses the empty name, which cannot fall back again, so recursion
            // is at most one level deep.
            ticket = GetTicket("", newOwner,source);
            if (ticket != null && ticket.IsValid)
            {
                if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Пользователь '{newOwner}' запросил билет из группы " +
                                                    $"'{groupName}', но получил из общей группы!");
            }
            else
            {
                if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Пользователь '{newOwner}' запросил билет из группы " +
                    $"'{groupName}', но не смог его получить.");
            }
            return ticket;
        }
        // Reached when no valid ticket was obtained and no borrowing applied, or when the
        // post-request recheck failed.
        if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Для группы '{groupName}' билет не выдан. Пользователь: '{newOwner}'");
        return null;
    }

    /// <summary>
    /// Same flow as GetTicket, but waits for a ticket; the lock is never held across the await,
    /// since ReaderWriterLockSlim locks belong to a thread and the continuation may resume on
    /// another one.
    /// </summary>
    public async Task<ProvidedTicket<T, K>?> GetTicketAsync(string groupName, T newOwner, int maxWaitSecond,string source)
    {
        if (_disposed) return null;
        TicketManagerWrapper<T, K>? localWrapper = null;
        bool lockTaken = false;
        int locWaitSec = maxWaitSecond;
        try
        {
            _rwlock.EnterReadLock();
            lockTaken = true;

            //найдём менеджера для новой группы
            if (!_groups.TryGetValue(groupName, out localWrapper))
            {
                //если группа не найдена, то будем использовать основную группу менеджеров
                if(ManyLogs)
                    _logger?.LogWarning($"----GroupManager---- Группа '{groupName}' НЕ НАЙДЕНА, билет будет запрошен в общей группе!");
                groupName = "";
                if (!_groups.TryGetValue(groupName, out localWrapper))
                {
                    return null;
                }
                
            }
            // A named group waits only a third of the budget, keeping the rest for a possible
            // fallback: maxWaitSecond 9 gives 3 seconds here, and the common group then gets the
            // full 9, so the whole call may take up to about 12 seconds.
            if (groupName != "")
                locWaitSec = maxWaitSecond/3;
            if (localWrapper.IsRemove)
            {
                return null;
            }
        }
        finally 
        { 
            if (lockTaken) 
                _rwlock.ExitReadLock(); 
        }
        // Math.Min keeps the wait within maxWaitSecond; for the common group both values are
        // equal.
        ProvidedTicket<T, K>? ticket = await localWrapper.TicketManager.GetTicketAsync(newOwner, Math.Min(maxWaitSecond, locWaitSec),source);
        if (ticket != null && ticket.IsValid)
        {
            bool lockTaken2 = false;
            try
            {
                _rwlock.EnterReadLock();
                lockTaken2 = true;
                // Same identity recheck as in GetTicket: a group removed or replaced while this
                // call was awaiting gets its ticket back and the caller gets null.
                if (!_groups.TryGetValue(groupName, out var currentManagerC) ||
                            !ReferenceEquals(currentManagerC, localWrapper))
                {
                    Console.WriteLine("Ошибка при получении билета.");
                    localWrapper.TicketManager.ReturnTicket(ticket);
                    ticket = null;
                }
                else
                {
                    ticket.GroupName = groupName;
                    if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Выдан билет #{ticket.TiketNumber} " +
                                                        $"для группы '{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}', " +
                                                        $"пользователь: '{ticket.TiketOwner}'");
                    if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Билетов в группе " +
                        $"'{(string.IsNullOrEmpty(groupName) ? "Общая" : groupName)}': {localWrapper.Size}, " +
                                    $"Manager: B:{localWrapper.TicketManager.BusyTicketCount}/A:{localWrapper.TicketManager.AvailableTicketCount}/AQ:{localWrapper.TicketManager.ActualQuantity}/D:{localWrapper.TicketManager.DesiredTicketCount}");


                    return ticket;
                }
            }
            finally 
            { 
                if (lockTaken2) 
                    _rwlock?.ExitReadLock(); 
            }
        }
        else if (groupName != "" && localWrapper.IsCanUseCommonGroup)
        {
            // Fallback for a named group that allows borrowing, mirroring GetTicket but awaiting
            // the common group with the full maxWaitSecond.
            Console.WriteLine($"Попытка получить билет в общей группе. Исходная группа: {groupName}");
            //Получение билета из основной группы (т.е. будет использован основной менеджер).
            //Эта логика добавлена для полноты алгоритма, но в текущей реализации не сработает, т.к. при регистрации 
            //заблокированного фигуранта билета может и не оказаться в основной группе. 
            //Срабатывает только нормально разблокированного фигуранта, но в этом случае нет причин,
            //чтобы его отправлять в основную группу. Этот код мог бы работать, если бы были разные основные групы для
            //разных серверов. И при создании заблокированного фигуранта , ему бы присваивался билет из основной группы разблокированных
            if (_groups.TryGetValue("", out var managerToBegin) 
                && managerToBegin.TicketManager.DesiredTicketCount - managerToBegin.TicketManager.BusyTicketCount <= managerToBegin.MinimumSize)
            {   
                // The same margin rule as GetTicket: the common group's desired count minus busy
                // count must exceed its MinimumSize before a named group may borrow.
                Console.WriteLine("В общей группе слишком мало свободных билетов.");
                return ticket;
            }
            ticket = await GetTicketAsync("", newOwner, maxWaitSecond,source);
            if (ticket != null && ticket.IsValid)
            {
                if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Пользователь '{newOwner}' запросил билет из группы " +
                                                    $"'{groupName}', но получил из общей группы!");
            }
            else
            {
                if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Пользователь '{newOwner}' запросил билет из группы " +
                    $"'{groupName}', но не смог его получить.");
            }
            return ticket;
        }
        if (ManyLogs)_logger?.LogInfo($"----GroupManager---- Для группы '{groupName}' билет не выдан. Пользователь: '{newOwner}'");
        return null;
    }


    /// <summary>
    /// Runs ResizeGroupLimits through PerformanceHelper.MeasureTime with this manager's logger;
    /// every size change in the class goes through here.
    /// </summary>
    private void ResizeGroups()
    {
        PerformanceHelper.MeasureTime(ResizeGroupLimits, "ResizeGroupLimits", _logger);
    }
    /// <summary>
    /// Minimum-first sizing: every group not marked for removal gets exactly its MinimumSize (0 on
    /// shortage) and the common group adds whatever is left; with TotalLimits 20, no overflow and
    /// minima 1, 3 and 4, the common group gets 1 + 12 = 13, the others 3 and 4, totalling 20.
    /// </summary>
    private void Resize()
    {
        if (_disposed) return;
        using (MonitorMetrics.MethodMonitoringMetrics.MeasureProcessingTime("ProvidedGroupManager_Resize"))
        {
            bool lockTaken = false;
            try
            {
                _rwlock.EnterWriteLock();
                lockTaken = true;

                int minGrpSize = 0;      //максимально необходимое количество билетов для всех групп по минимуму
                bool ticketShortage = false;    //признак, что количества билетов по минимальным количествам недостаточно
                // Reset before summing so overflow from earlier runs is not counted twice.
                _overflowInAllGroups = 0;
                //1)расчитаем общее число минимальных билетов
                //   у группы могут быть минимальные мест, например если баллон переносится на другой сервер
                //   то нужные места заказываем на нуже вычислительном сервере
                foreach (var group in _groups)
                {
                    if (!group.Value.IsRemove)
                    {
                        minGrpSize += group.Value.MinimumSize;
                        _overflowInAllGroups += group.Value.TicketManager.Overflow;
                    }
                }
                // When the minima alone exceed the budget, every group is sized 0 in the next loop
                // and the common group ends at 1.
                if (minGrpSize > TotalLimits)
                {
                    ticketShortage = true;
                    _logger?.LogWarning($"----GroupManager---- " +
                        $"Количества мест {TotalLimits} не хватает для заполнения всех групп по их минимальному значению!!");
                    _ticketShortage = true;
                    TooFewTicketsNotify?.Invoke(true, EventArgs.Empty);
                }
                
                //1.1) Общий размер уменьшим на НЕ хороших! (какие хорошие не помню)
                var delta = TotalLimits - _overflowInAllGroups;
                //2)рассчитаем для каждой группы размер выделенных мест
                foreach (var group in _groups)
                {
                    // delta starts as the budget minus overflow, and each assigned size is taken
                    // from it, so what remains is the share left for the common group.
                    if (!group.Value.IsRemove)
                    {
                        group.Value.Size = ticketShortage ? 0 : group.Value.MinimumSize;
                        delta -= group.Value.Size;
                    }
                }
                //3)для основной группы присвоим оставшиеся
                int baseAmount = 1;
                if (_groups.TryGetValue("", out var baseTM))
                {
                    if (delta > 0)
                    {
                        baseTM.Size += delta;
                        // The shortage flag is cleared here without raising
                        // TooFewTicketsNotify(false).
                        _ticketShortage = false;
                    }
                    else
                    {
                        // No positive remainder leaves the common group with one ticket.
                        baseTM.Size = 1;
                    }
                    baseAmount = baseTM.Size;
                }
                //4)установим размеры каждого менеджера 
                int total = 0;
                foreach (var group in _groups)
                {
                    if (!group.Value.IsRemove)
                    {
                        total += group.Value.Size;
                        // NewFullSize for a named group adds a third of the common group's size:
                        // with common 13, a group of 3 gets 3 + 13 / 3 = 7.
                        GroupSizeChangedNotify?.Invoke(group.Key,
                            new GroupSizeEventArgs() 
                            { 
                                GroupName = group.Key, 
                                NewSize = group.Value.Size,
                                NewFullSize= group.Value.Size + (group.Key == ""? 0 : baseAmount / 3)
                            }
                        );
                    }
                }
                // Consistency check that all assigned sizes add up to the budget; it only logs.
                if (total != TotalLimits)
                {
                    _logger.LogError($"----GroupManager---- ResizeReserve error: {total} <> {TotalLimits}");
                }
            }
            finally 
            { 
                if (lockTaken) 
                    _rwlock.ExitWriteLock(); 
            }
        }
    }
    /// <summary>
    /// Proportional sizing: after reserving every minimum, the remaining budget is split by each
    /// group's share of the summed Percent and truncated, and whatever truncation leaves over is
    /// added to the common group.
    /// </summary>
    private void ResizeGroupLimitsWrong()
    {
        if (_disposed) return;
        using (MonitorMetrics.MethodMonitoringMetrics.MeasureProcessingTime("ProvidedGroupManager_ResizeGroupLimitsWrong"))
        {
            bool lockTaken = false;
            try
            {
                _rwlock.EnterWriteLock();
                lockTaken = true;

                // Summed Percent of all groups not marked for removal; a sum of 0 or less is
                // replaced by 1 to avoid dividing by zero.
                double total = 0;
                _overflowInAllGroups = 0;       //количество билетов, которые будут недоступны,т.е. которые не будат наполнятся местами.
                int minGrpSize = 0;      //максимально необходимое количество билетов для всех групп по минимуму
                //1.1)расчитаем общий процент
                foreach (var group in _groups)
                {
                    if (!group.Value.IsRemove)
                    {
                        total += group.Value.Percent;
                        _overflowInAllGroups += group.Value.TicketManager.Overflow;
                        minGrpSize += group.Value.MinimumSize;  
                    }
                }
                //1.2) если total==0(какая-то ошибка) взять за основу 1
                total = total <= 0 ? 1 : total;
                //1.3) Общий размер уменьшим на НЕ хороших!
                int delta = TotalLimits - _overflowInAllGroups;
                // Kept as the reference total for the final check, while delta is reduced per
                // group.
                int deltaStart = delta;
                //2)рассчитаем для каждой группы размер выделенных мест
                var sumMinimum = 0;
                foreach (var group in _groups)
                {
                    if (!group.Value.IsRemove)
                    {
                        group.Value.Portion = group.Value.Percent / total;
                        // With budget 100, no overflow, common group at Percent 50 with minimum 1
                        // and group A at Percent 50 with minimum 3, the pool is 96 and each
                        // receives 48 plus its minimum: common 49, A 51.
                        group.Value.Size = (int)((deltaStart - minGrpSize) * group.Value.Portion + group.Value.MinimumSize);
                        sumMinimum += group.Value.MinimumSize;
                        int locOldSize = group.Value.Size;
                        //если у какой-то группы получилось размер =1 или размер меньше минимального
                        if (group.Value.Size < 1 
                            || group.Value.Size < group.Value.MinimumSize)
                        {   //то поставим размер минимальный
                            // Only this clamp raises GroupSizeChangedNotify, with OldSize holding
                            // the unclamped computed size.
                            group.Value.Size = group.Value.MinimumSize;
                        }
                        if (locOldSize != group.Value.Size)
                            GroupSizeChangedNotify?.Invoke(group.Key, 
                                new GroupSizeEventArgs() { GroupName = group.Key, OldSize = locOldSize, NewSize = group.Value.Size, NewFullSize = group.Value.Size});
                        // Whatever is left after all groups, including the common one, is added to
                        // the common group below.
                        delta -= group.Value.Size;
                    }

                }
                //Общий размер будет добавлен в основную группу ,т.е. в ""
                _groups[""].Size += delta;
                // The common group falling below one ticket marks a shortage (raised once while
                // the flag is already set it is not raised again) and forces it to one.
                if (_groups[""].Size < 1 && !_ticketShortage)
                {
                    _logger?.LogWarning($"----GroupManager---- " +
                        $"Количества мест {TotalLimits} не хватает для заполнения всех групп по их минимальному значению!!");
                    _groups[""].Size = 1;
                    _ticketShortage = true;
                    TooFewTicketsNotify?.Invoke(true, EventArgs.Empty);
                }
                else if (_ticketShortage)
                {
                    // Any run that finds enough tickets clears an earlier shortage and announces
                    // it.
                    _ticketShortage = false;
                    TooFewTicketsNotify?.Invoke(false, EventArgs.Empty);
                }
                int chekTotal = 0;
                foreach (var group in _groups)
                {
                    if (!group.Value.IsRemove)
                    {
                        chekTotal += group.Value.Size;
                    }
                }
                // Checks that the sizes add up to the budget after overflow; it only logs.
                if (chekTotal != deltaStart)
                {
                    _logger?.LogError($"----GroupManager---- ResizeReserve error: {chekTotal} <> {deltaStart}");
                }

            }
            finally 
            { 
                if (lockTaken) 
                    _rwlock.ExitWriteLock(); 
            }
        }
    }

    /// <summary>
    /// Sizes every named group from its Percent of TotalLimits, never below its minimum, shrinks
    /// them when they would leave the common group less than a tenth of the budget, gives the
    /// common group the rest (at least one), and raises events for changed sizes. Overflow and
    /// IsRemove are not considered here.
    /// </summary>
    public void ResizeGroupLimits() // почему-то делается много раз, т.к. это расчитывается для каждой группы от пересчёта независимо
    {
        if (_disposed) 
        {
            return;
        }
        using (MonitorMetrics.MethodMonitoringMetrics.MeasureProcessingTime("ProvidedGroupManager_ResizeGroupLimits"))
        {
            //СТАРТ РАСЧЕТА
            bool lockTaken = false;
            try
            {
                _rwlock.EnterWriteLock();
                lockTaken = true;
                int totalForRezult = TotalLimits;
                int totalByPercent = 0;            //сумма билетов по percent, назначенных всем группам
                int totalByLimits = TotalLimits;   //сколько всего билетов всё ещё осталось для распределения
                int totalByOverflow = 0;           //количество переполнений всех групп всего
                int totalSizeMinimum = 0;          //сумма минимальных значений по всеи группам (их коли-во задано ) 
                // Sizes are computed into this map first and written to the wrappers only at the
                // end, so events fire only for groups whose final size differs.
                Dictionary<string, (int Size, double Percent, double PercentByPersent, int GroupMinimum)> options = new();
                //создаём исходное разделение (для возможности отката)  
                foreach (var keyWrapper in _groups.Where(g => g.Value.GroupName != ""))
                {
                    // Truncated share: Percent 30 of 100 tickets gives 30; a result below 1 or
                    // below the minimum becomes the minimum, which stays 0 for a group with no
                    // minimum.
                    var c = (int)(keyWrapper.Value.Percent * totalForRezult / 100.0d);
                    if (c < 1 || c < keyWrapper.Value.MinimumSize)
                    {
                        c = keyWrapper.Value.MinimumSize;
                    }
                    options[keyWrapper.Key] = (c, keyWrapper.Value.Percent, keyWrapper.Value.Percent, keyWrapper.Value.MinimumSize);
                    totalByLimits -= c;
                    totalByPercent += c;
                    totalSizeMinimum += keyWrapper.Value.MinimumSize;
                }
                // The common group should keep at least 10% of the budget, truncated and never
                // below 1: a budget of 5 gives 1.
                var desiredBaseGroupSize = Math.Max(1, (int)(totalForRezult * 0.1));
                // totalByPercent > 0 guards the division below; with A at 50% and B at 45% of 100,
                // the named groups take 95 and leave 5, fewer than the desired 10, so they are
                // scaled.
                if (totalByPercent > 0 && totalForRezult - totalByPercent < desiredBaseGroupSize)
                {
                    // Масштабируем меньшие группы, чтобы обеспечить минимальный размер для главной группы
                    double scaleFactor = (totalForRezult - desiredBaseGroupSize) / (double)totalByPercent;
                    // The remainder is recounted from the full budget because the scaled sizes
                    // replace the first-pass ones.
                    totalByLimits = totalForRezult; //сколько всего билетов всё ещё осталось для распределения
                    foreach (var keyValue in options)
                    {
                        // Continuing the example, the scale factor is 90 / 95, so A becomes 47.37%
                        // and 47 tickets and B 42.63% and 42 tickets, leaving 11 for the common
                        // group.
                        var nv = keyValue.Value.PercentByPersent * scaleFactor;
                        var c = (int)(nv * totalForRezult / 100.0d);
                        if (c < 1 || c < keyValue.Value.GroupMinimum)
                        {
                            // In the scaled pass every named group keeps at least one ticket, even
                            // with a minimum of 0.
                            c = Math.Max(1, keyValue.Value.GroupMinimum);
                        }

                        // The scaled percent is recorded alongside, but only Size is applied to
                        // the wrappers.
                        options[keyValue.Key] = (c, keyValue.Value.Percent, nv, keyValue.Value.GroupMinimum);
                        totalByLimits -= c;
                    }
                }
                // The named groups used up the whole budget, so the common group would have
                // nothing of its own.
                if (totalByLimits < 1)
                {
                    _logger?.LogWarning("Билетов недостаточно для обеспечения групп!");
                    _ticketShortage = true;
                    TooFewTicketsNotify?.Invoke(true, EventArgs.Empty);
                }
                else if (_ticketShortage)
                {
                    _ticketShortage = false;
                    TooFewTicketsNotify?.Invoke(false, EventArgs.Empty);
                }
                // The common group always gets at least one ticket, so on shortage the assigned
                // sizes add up to more than TotalLimits.
                var size = Math.Max(1, totalByLimits);
                // Integer percent of the budget: 11 tickets out of 100 give 11.
                var newPercent = size * 100 / totalForRezult;
                options[""] = (size, newPercent, newPercent, 1);
                // Writing the common group's Percent back keeps it equal to its actual share,
                // replacing whatever NewGroupSize had set.
                _groups[""].Percent = newPercent;            //основной группе будут присвоены оставшиеся места
                foreach (var keyVal in options)
                {
                    // Only groups whose size actually changes get a new Size and an event with old
                    // and new values.
                    var a = _groups[keyVal.Key].Size;
                    var b = keyVal.Value.Size;

                    if (a != b)
                    {
                        _groups[keyVal.Key].Size = b;
                        GroupSizeChangedNotify?.Invoke(keyVal.Key, 
                            new GroupSizeEventArgs() 
                            { 
                                GroupName = keyVal.Key, 
                                OldSize= a, 
                                NewSize=b, 
                                NewFullSize = b 
                            }); 
                    }
                }
                _logger?.LogInformation($"Пересчет размеров завершен. Билетов: {totalForRezult}");
            }
            finally 
            { 
                if (lockTaken) 
                    _rwlock.ExitWriteLock(); 
            }
            //ФИНИШ РАСЧЕТА
        }
    }

    #region Dispose

    /// <summary>
    /// Exceptions from disposal are swallowed; SuppressFinalize is called only if Dispose(true)
    /// completes.
    /// </summary>
    public void Dispose()
    {
        try
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        catch (Exception ex)
        {

        }
    }

    /// <summary>
    /// Managed cleanup runs only from Dispose(); the finalizer passes false and merely sets the
    /// flag. Exceptions from the lock or from the managers are swallowed, and the dictionary is
    /// cleared afterwards regardless.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                // Освобождаем управляемые ресурсы
                try
                {
                    // The lock is disposed before the group managers; members that check _disposed
                    // beforehand return early instead of using it.
                    _rwlock?.Dispose();
                }
                catch (Exception ex)
                {

                }
                
                try
                {
                    foreach (var group in _groups.Values)
                    {
                        group.TicketManager.Dispose();
                    }
                }
                catch (Exception ex)
                {
                }
                _groups.Clear();
            }

            _disposed = true;
        }
    }

    // Финализатор
    ~ProvidedGroupManager()
    {
        // Runs only if Dispose() did not complete, and touches no managed objects.
        Dispose(false);
    }

    #endregion
}
