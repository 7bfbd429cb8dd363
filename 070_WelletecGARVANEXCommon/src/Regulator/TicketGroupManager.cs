using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common.Metrics;

namespace Welletec.GARVANEX.Common.Regulator
{
    /// <summary>
    /// A ticket pool (TicketManager) whose tickets are shared among named groups: each group is
    /// sized as its percent of the pool, but never below its minimum. A ticket asked for a group
    /// counts against that group; without a group it comes from the common pool.
    /// </summary>
    public class TicketGroupManager<T> : TicketManager<T>, IDisposable where T : IEquatable<T>
    {
        private readonly ConcurrentDictionary<string, TicketGroup<T>> _groups = new();

        public event EventHandler<GroupSizeEventArgs>? GroupSizeChangedNotify;
        public event EventHandler? TooFewTicketsNotify;

        public TicketGroupManager(int maxTicketCount, int ticketLiveTimeSeconds, ILoggerFactory loggerFactory)
            : base(maxTicketCount, ticketLiveTimeSeconds, loggerFactory)
        {
        }

        /// <summary>
        /// Adds or replaces a group. When the minimums of all groups no longer fit in the pool,
        /// TooFewTicketsNotify is raised.
        /// </summary>
        public void AddGroup(string name, double percent, int minimum)
        {
            var group = new TicketGroup<T>(name, percent, minimum);
            _groups[name] = group;
            int oldSize = group.Size;
            group.Size = SizeOf(group);
            MonitorMetrics.GroupManagerMetrics.SetActualTicketCount(name, group.Size);
            GroupSizeChangedNotify?.Invoke(this, new GroupSizeEventArgs { GroupName = name, OldSize = oldSize, NewSize = group.Size, NewFullSize = TicketCount });
            if (GetTotalMinimumSize() > TicketCount)
                TooFewTicketsNotify?.Invoke(this, EventArgs.Empty);
        }

        private int SizeOf(TicketGroup<T> g) => Math.Max(g.MinimumSize, (int)Math.Floor(TicketCount * g.Percent / 100.0));

        /// <summary>
        /// Size of the group for the current pool and how many of its tickets are free; (0, 0)
        /// for an unknown group.
        /// </summary>
        public (int DesiredTicketCount, int AvailableTicketCount) GetGroupSize(string groupName, int lastQueueSize = 0)
        {
            if (!_groups.TryGetValue(groupName, out var g)) return (0, 0);
            g.Size = SizeOf(g);
            return (g.Size, Math.Max(0, g.Size - g.BusyCount));
        }

        public int GetTotalMinimumSize() => _groups.Values.Sum(g => g.MinimumSize);

        public string GetGroupsInfo()
        {
            foreach (var g in _groups.Values)
                g.Size = SizeOf(g);
            return string.Join("\n", _groups.Values.Select(g => g.ToString()));
        }

        /// <summary>
        /// Waits up to maxWaitSecond for a ticket. With a group, a ticket is refused (null) when
        /// the group is full.
        /// </summary>
        public async Task<Ticket<T>?> GetTicketAsync(T owner, int maxWaitSecond, string group)
        {
            TicketGroup<T>? g = null;
            if (!string.IsNullOrEmpty(group) && _groups.TryGetValue(group, out g))
            {
                g.Size = SizeOf(g);
                if (g.BusyCount >= g.Size)
                    return null;
            }
            var ticket = await GetTicket(owner, maxWaitSecond);
            if (ticket != null && g != null && !g.TryBusy(owner, ticket))
            {
                base.ReturnTicket(ticket);
                return null;
            }
            return ticket;
        }

        public new void ReturnTicket(T owner)
        {
            foreach (var g in _groups.Values)
                g.TryRemove(owner, out _);
            base.ReturnTicket(owner);
        }

        public new void ReturnTicket(Ticket<T> ticket)
        {
            foreach (var g in _groups.Values)
                g.TryRemove(ticket.TiketOwner, out _);
            base.ReturnTicket(ticket);
        }

        public void Dispose()
        {
            _groups.Clear();
        }
    }

    /// <summary>
    /// A value between a minimum and a maximum that moves with results: each success raises it
    /// by one, each failure lowers it by a quarter (at least one).
    /// </summary>
    public class SuccessRegulator
    {
        private readonly object _lock = new();
        private readonly ILogger? _logger;
        private readonly string _name;
        private int _min;
        private int _max;

        public int Value { get; private set; }

        public SuccessRegulator(string name, int startValue, int minValue, int maxValue, ILoggerFactory? loggerFactory)
        {
            _name = name;
            _min = Math.Min(minValue, maxValue);
            _max = Math.Max(minValue, maxValue);
            Value = Math.Clamp(startValue, _min, _max);
            _logger = loggerFactory?.CreateLogger<SuccessRegulator>();
        }

        /// <summary>Moves the value after a success or a failure and gives the new value.</summary>
        public int GetNext(bool success)
        {
            lock (_lock)
            {
                int old = Value;
                Value = success ? Math.Min(_max, Value + 1) : Math.Max(_min, Value - Math.Max(1, Value / 4));
                if (Value != old)
                    _logger?.LogDebug($"{_name}: {old} -> {Value}");
                return Value;
            }
        }

        public void SetNewMinValue(int minValue)
        {
            lock (_lock)
            {
                _min = Math.Min(minValue, _max);
                Value = Math.Max(Value, _min);
            }
        }

        public void SetNewMaxValue(int maxValue)
        {
            lock (_lock)
            {
                _max = Math.Max(maxValue, _min);
                Value = Math.Min(Value, _max);
            }
        }
    }
}
