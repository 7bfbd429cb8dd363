using System.Diagnostics.Metrics;

namespace Welletec.GARVANEX.Common.Metrics;

/// <summary>
/// Метрики <see cref="GroupManager{T}"/>
/// </summary>
public class GroupManagerMetrics : BaseMetrics
{
    //Описание метрик https://grafana.com/docs/grafana/latest/fundamentals/intro-to-metrics/#counter
   #region Подсчитывающие метрики
    /// <summary>
    /// Всего создано билетов во всех группах
    /// </summary>
    private readonly Counter<long> _createTicketTotal;

    /// <summary>
    ///  Всего создано билетов в группе
    /// </summary>
    private readonly Counter<long> _createTicketByGroupTotal;

    /// <summary>
    ///  Всего выдано рабочих мест в группе
    /// </summary>
    private readonly Counter<long> _issuedTicketByGroupTotal;

    /// <summary>
    ///  Всего сдано рабочих мест в группе
    /// </summary>
    private readonly Counter<long> _backTicketByGroupTotal;

    /// <summary>
    /// Всего сдано рабочих мест в группе по таймауту (при взятии билета пользователь не успевает подключиться за таймаут)
    /// </summary>
    private readonly Counter<long> _backTimeoutTicketByGroupTotal;

    /// <summary>
    /// Всего удалено билетов из группы
    /// </summary>
    private readonly Counter<long> _removedTicketByGroupTotal;
    #endregion

    #region Счетчики с определенным значением
    /// <summary>
    /// Количество билетов в группе
    /// </summary>
    private readonly ObservableGauge<long> _actualTicketByGroupCount;

    /// <summary>
    /// Максимальное количество билетов в группе
    /// </summary>
    private readonly ObservableGauge<long> _maxTicketByGroupCount;

    /// <summary>
    /// Количество занятых билетов в группе
    /// </summary>
    private readonly ObservableGauge<long> _busyTicketByGroupCount;

    /// <summary>
    /// Количество свободных билетов в группе
    /// </summary>
    private readonly ObservableGauge<long> _freeTicketByGroupCount;

    /// <summary>
    /// Минимальное время ожидания получения билета из группы
    /// </summary>
    private readonly ObservableGauge<long> _minWaitTime;

    /// <summary>
    /// Максимальное время ожидания получения билета из группы
    /// </summary>
    private readonly ObservableGauge<long> _maxWaitTime;

    /// <summary>
    /// Среднее время ожидания получения билета из группы
    /// </summary>
    private readonly ObservableGauge<long> _avrWaitTime;

    /// <summary>
    /// Количество ожидающих билета в данной группе
    /// </summary>
    private ObservableGauge<long> _WaitCount;
    #endregion

    /// <summary>
    /// Даные текущего информации о состоянии группы
    /// </summary>
    Dictionary<string, GroupInfo> _actualCountByGroupDic = new Dictionary<string, GroupInfo>();

    /// <summary>
    /// Guards _actualCountByGroupDic for the setters and for the gauge callbacks, which the metrics
    /// listener may run on another thread.
    /// </summary>
    private object _lock_group = new object();

    /// <summary>
    /// Each instrument name is also added to _instrumentNames so MonitorMetrics can publish the
    /// full list of metric names.
    /// </summary>
    public GroupManagerMetrics(Meter meter) : base(meter)
    {
        // The total counter carries one fixed tag, Ticket.total=total, so it is a single series
        // across all groups.
        _createTicketTotal = meter.CreateCounter<long>("gmm_tickets_created_total","tickets","Количество созданных билетов во всех группах.");
        _instrumentNames.Add(_createTicketTotal.Name);

        _issuedTicketByGroupTotal = meter.CreateCounter<long>("gmm_tickets_issued_total", "tickets", "Количество выданных билетов.");
        _instrumentNames.Add(_issuedTicketByGroupTotal.Name);

        _backTicketByGroupTotal = meter.CreateCounter<long>("gmm_tickets_back_total", "tickets", "Количество сданных билетов.");
        _instrumentNames.Add(_backTicketByGroupTotal.Name);

        _createTicketByGroupTotal = meter.CreateCounter<long>("gmm_tickets_by_group_created_total", "tickets", "Количество созданных билетов в группе.");
        _instrumentNames.Add(_createTicketByGroupTotal.Name);

        _backTimeoutTicketByGroupTotal = meter.CreateCounter<long>("gmm_tickets_back_timeout_total", "tickets", "Количество билетов в группе отозванных по таймауту.");
        _instrumentNames.Add(_backTimeoutTicketByGroupTotal.Name);

        _removedTicketByGroupTotal = meter.CreateCounter<long>("gmm_tickets_by_group_removed_total", "tickets", "Количество удаленных билетов в группе.");
        _instrumentNames.Add(_removedTicketByGroupTotal.Name);

        // Observable gauges hold no value of their own; the callback reads the dictionary each
        // time the listener collects.
        _actualTicketByGroupCount = meter.CreateObservableGauge("gmm_ticket_by_group_actual_count", GetActualCountByGroup,"tickets","Количество доступных билетов в группе.");
        _instrumentNames.Add(_actualTicketByGroupCount.Name);

        _maxTicketByGroupCount = meter.CreateObservableGauge("gmm_ticket_by_group_max_count", GetMaxCountByGroup, "tickets", "Максимальное количество билетов в группе.");
        _instrumentNames.Add(_maxTicketByGroupCount.Name);

        _busyTicketByGroupCount = meter.CreateObservableGauge("gmm_ticket_by_group_used_count", GetBusyCountByGroup, "tickets", "Количество занятых (используемых в данный момент) билетов в группе.");
        _instrumentNames.Add(_busyTicketByGroupCount.Name);

        _freeTicketByGroupCount = meter.CreateObservableGauge("gmm_ticket_by_group_free_count", GetFreeCountByGroup, "tickets", "Количество свободных (доступных к выдаче) билетов в группе.");
        _instrumentNames.Add(_freeTicketByGroupCount.Name);

        _minWaitTime = meter.CreateObservableGauge("gmm_ticket_min_wait_time", GetMinWaitTime, "ms", "Минимальное время ожидания билета в группе.");
        _instrumentNames.Add(_minWaitTime.Name);

        _maxWaitTime = meter.CreateObservableGauge("gmm_ticket_max_wait_time", GetMaxWaitTime, "ms", "Максимальное время ожидания билета в группе.");
        _instrumentNames.Add(_maxWaitTime.Name);

        _avrWaitTime = meter.CreateObservableGauge("gmm_ticket_by_group_avr_wait_time", GetAvrWaitTime, "ms", "Среднее время ожидания билета в группе.");
        _instrumentNames.Add(_avrWaitTime.Name);

        _WaitCount = meter.CreateObservableGauge("gmm_ticket_waiting_count", GetWaitingCount,"tikets","Количество ожидающих билета в группе.");
        _instrumentNames.Add(_WaitCount.Name);
        
    }

    /// <inheritdoc/>
    public override void InitInstruments(string[]? tags = null)
    {
        // With null or empty tags nothing is created, so a group appears in the gauges only after
        // its first Set call.
        if (tags != null && tags.Length > 0)
        {
            foreach (var tag in tags)
            {
                // Writing zeros makes GetGroup create the entry, so every gauge reports the group
                // before any real activity.
                SetActualTicketCount(tag,0);
                SetMaxTicketCount(tag, 0);
                SetMinWaitTime(tag, 0);
                SetMaxWaitTime(tag, 0);
                SetAvrWaitTime(tag, 0);
                SetBusyTicketCount(tag, 0);
                SetWaitingCount(tag, 0);

                // Adding 0 leaves the counters unchanged but makes each per-group series exist
                // from the start.
                AddTicket(tag,0);
                AddIssuedTicket(tag, 0);
                AddBackTicket(tag, 0);
                AddBackTimeoutTicket(tag, 0);
                AddRemovedTicket(tag, 0);
            }
        }
    }

    /// <summary>
    /// Установить количество билетов в группе
    /// </summary>
    public void SetActualTicketCount(string groupName, int count)
    {
        // The name goes through ProcessingGroupName before use, so the dictionary key and the tag
        // match what the counters use.
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            // GetGroup creates the entry if it is missing; it must run under the lock because
            // Dictionary is not safe for concurrent writes.
            var group = GetGroup(groupName);
            group.Count = count;
            // Free depends on Count and Busy, so it is recomputed whenever either one changes.
            SetFree(groupName);
        }
    }

    /// <summary>
    /// Установить максимальное количество билетов в группе
    /// </summary>
    public void SetMaxTicketCount(string groupName, int count)
    {
        // MaxCount is only stored and reported; it never limits Count or Free.
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);
            group.MaxCount = count;
        }
    }

    /// <summary>
    /// Установить минимальное время ожидания получения билета из группы 
    /// </summary>
    public void SetMinWaitTime(string groupName, long count)
    {
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);

            group.MinWaitTime = count;
            
        }
        
    }

    /// <summary>
    /// Установить максимальное время ожидания получения билета из группы
    /// </summary>
    public void SetMaxWaitTime(string groupName, long count)
    {
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);

            group.MaxWaitTime = count;
        }
    }

    /// <summary>
    /// Установить среднее время ожидания получения билета из группы
    /// </summary>
    public void SetAvrWaitTime(string groupName, long count)
    {
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);

            group.AvrWaitTime = count;
        }
    }

    /// <summary>
    /// Установить количество занятых билетов в группе
    /// </summary>
    public void SetBusyTicketCount(string groupName, long count)
    {
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);

            group.Busy = count;
            // Recomputed here as well, so Free stays equal to Count minus Busy whichever setter
            // ran last.
            SetFree(groupName);
        }
    }

    /// <summary>
    /// Установить количество ожидающих билет в группе
    /// </summary>
    public void SetWaitingCount(string groupName, long count)
    {
        groupName = ProcessingGroupName(groupName);

        lock (_lock_group)
        {
            var group = GetGroup(groupName);

            group.WaitingCount = count;
        }
    }



    /// <summary>
    /// Прибавить ко всему кол-ву созданных билетов
    /// </summary>
    /// <param name="groupName"></param>
    /// <param name="count"></param>
    public void AddTicket(string groupName, long count = 1)
    {
        groupName = ProcessingGroupName(groupName);
        // Each call adds to both the per-group counter and the all-groups total, so their sums
        // stay equal.
        _createTicketByGroupTotal.Add(count, new KeyValuePair<string, object?>("Group.Name", groupName));
        _createTicketTotal.Add(count, new KeyValuePair<string, object?>("Ticket.total", "total"));
    }

    /// <summary>
    /// Добавить к кол-ву выданных билетов
    /// </summary>
    public void AddIssuedTicket(string groupName, long count = 1)
    {
        groupName = ProcessingGroupName(groupName);
        _issuedTicketByGroupTotal.Add(count, new KeyValuePair<string, object?>("Group.Name", groupName));
    }

    /// <summary>
    /// Добавить к кол-ву сданных билетов
    /// </summary>
    public void AddBackTicket(string groupName, long count = 1)
    {
        groupName = ProcessingGroupName(groupName);
        _backTicketByGroupTotal.Add(count, new KeyValuePair<string, object?>("Group.Name", groupName));
    }

    /// <summary>
    /// Добавить к кол-ву сданных билетов по таймауту
    /// </summary>
    public void AddBackTimeoutTicket(string groupName, long count = 1)
    {
        groupName = ProcessingGroupName(groupName);
        _backTimeoutTicketByGroupTotal.Add(count, new KeyValuePair<string, object?>("Group.Name", groupName));
    }

    /// <summary>
    /// Добавить к кол-ву всех удаленных билетов
    /// </summary>
    public void AddRemovedTicket(string groupName, long count = 1)
    {
        groupName = ProcessingGroupName(groupName);
        _removedTicketByGroupTotal.Add(count, new KeyValuePair<string, object?>("Group.Name", groupName));
    }

    /// <summary>
    /// Установить количество свободных билетов в группе
    /// </summary>
    private void SetFree(string groupName)
    {
        // Must be called under _lock_group after GetGroup has created the entry, otherwise the
        // indexer throws KeyNotFoundException.
        _actualCountByGroupDic[groupName].Free = _actualCountByGroupDic[groupName].Count - _actualCountByGroupDic[groupName].Busy;
        // Busy may be set above Count, for example Count 5 and Busy 7 gives -2, so the value is
        // clamped to 0.
        if (_actualCountByGroupDic[groupName].Free < 0)
        {
            _actualCountByGroupDic[groupName].Free = 0;
        }
    }


    /// <summary>
    /// Only Count, Busy, Free, MaxCount, the wait times and WaitingCount are read in this class;
    /// the other fields are never written here.
    /// </summary>
    class GroupInfo
    {
        /// <summary>
        /// Кол-во билетов в группе
        /// </summary>
        public long Count = 0;

        /// <summary>
        /// Всего создано
        /// </summary>
        public long CreateTotal = 0;

        /// <summary>
        /// Занято билетов
        /// </summary>
        public long Busy = 0;

        /// <summary>
        /// Всего выдано
        /// </summary>
        public long IssuedTotal = 0;

        /// <summary>
        /// Кол-во свободных билетов в группе
        /// </summary>
        public long Free = 0;

        /// <summary>
        /// Всего сдано по таймауту
        /// </summary>
        public long BackByTime = 0;

        /// <summary>
        /// Всего сдано
        /// </summary>
        public long BackTotal = 0;

        /// <summary>
        /// Минимальное время ожидание получения билета
        /// </summary>  
        public long MinWaitTime = 0;

        /// <summary>
        /// Максимальное время ожидание получения билета
        /// </summary>
        public long MaxWaitTime = 0;

        /// <summary>
        /// Среднее время ожидание получения билета
        /// </summary>
        public long AvrWaitTime = 0;

        /// <summary>
        /// Минимальное время использования билета
        /// </summary>
        public long MinTicketUseTime = 0;

        /// <summary>
        /// Максимальное время использования билета
        /// </summary>
        public long MaxTicketUseTime = 0;

        /// <summary>
        /// Среднее время использования билета
        /// </summary>
        public long AvrTicketUseTime = 0;

        /// <summary>
        /// Количество ожидающих билет в группе
        /// </summary>
        public long WaitingCount = 0;

        /// <summary>
        /// Кол-во не дождавшихся
        /// </summary>
        public long DidntWait = 0;

        /// <summary>
        /// Кол-во удаленных билетов
        /// </summary>
        public long RemovedCount = 0;

        /// <summary>
        /// Максимальное кол-во билетов в группе
        /// </summary>
        public long MaxCount = 0;
    }

    #region Observable instruments

    

    /// <summary>
    /// The lock is held across yield, so it stays taken until the listener finishes enumerating,
    /// and setters wait during that time.
    /// </summary>
    private IEnumerable<Measurement<long>> GetFreeCountByGroup()
    {
        lock (_lock_group)
        {
            // One measurement per group, tagged Group.Name; the tag key has to match the one the
            // counters use so series can be joined.
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.Free, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetBusyCountByGroup()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo  in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.Busy, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetActualCountByGroup()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.Count, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetMaxCountByGroup()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.MaxCount, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetMinWaitTime()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.MinWaitTime, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
        
    }

    private IEnumerable<Measurement<long>> GetAvrWaitTime()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.AvrWaitTime, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetMaxWaitTime()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)
            {
                yield return new Measurement<long>(groupInfo.Value.MaxWaitTime, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    private IEnumerable<Measurement<long>> GetWaitingCount()
    {
        lock (_lock_group)
        {
            foreach (var groupInfo in _actualCountByGroupDic)    
            {
                yield return new Measurement<long>(groupInfo.Value.WaitingCount, new KeyValuePair<string, object?>("Group.Name", groupInfo.Key));
            }
        }
    }

    #endregion


    /// <summary>
    /// The caller must hold _lock_group.
    /// </summary>
    private GroupInfo GetGroup(string groupName)
    {
        if (!_actualCountByGroupDic.ContainsKey(groupName))
        {
            _actualCountByGroupDic[groupName] = new GroupInfo();
        }

        return _actualCountByGroupDic[groupName];
    }
}
