/*
 * Holds one owner's reserve of connections: Size slots, of which _busy are currently taken through
 * Busy and Free, plus running totals of both calls. An empty Owner marks the common reserve, which
 * ToString shows as "common".
 */
using Welletec.GARVANEX.Common;

namespace Welletec.GARVANEX.PGSQL
{
    /// <summary>
    /// Резерв подключений к базе данных.
    /// </summary>
    public class ConnectionReserve
    {
        public double CalculatedPercent { get; set; }
        public int Size { get; set; } = 0;
        public int FullSize { get; set; } = 0;
        private int _priority;
        public int Priority
        {
            get => _priority; set
            {
                // The constructor assigns through this setter, so an out-of-range priority makes
                // construction throw.
                if (value < 0 || value > 5)
                {
                    throw new ArgumentOutOfRangeException(nameof(value), "Значение Priority должно быть от 0 до 5");
                }
                _priority = value;
            }
        }
        public bool HasFree
        {
            // Example: Size 4 with 3 busy gives FreeSize 1 and HasFree true; at 4 busy HasFree
            // becomes false.
            get => Size - _busy > 0;
        }
        public bool HasBusy
        {
            get => _busy > 0;
        }
        public int FreeSize
        {
            get => Size - _busy;
        }
        public bool Common
        {
            get => string.IsNullOrEmpty(Owner);
        }
        private string OwnerName => Owner.Empty() ? "common" : Owner;
        public string Owner { get; set; } = string.Empty;
        public double Percent { get; set; } = 10;
        public int Minimum { get; set; } = 1;
        private int _busy;
        public int BusyTotal = 0;
        public int FreeTotal = 0;

        public ConnectionReserve(string owner, double percent, int mininum, int size = 0, int priority = 0)
        {
            Owner = owner;
            Percent = percent;
            Minimum = mininum;
            Priority = priority;
            Size = size;
        }

        public ConnectionReserve Clone()
        {
            // The clone carries the current busy count, but its BusyTotal and FreeTotal start
            // again at zero.
            return new ConnectionReserve(Owner, Percent, Minimum, priority: Priority)
            {
                Size = Size,
                FullSize = FullSize,
                _busy = _busy
            };
        }
        public void Busy()
        {
            _busy++;
            Interlocked.Increment(ref BusyTotal);
        }
        public void Free()
        {
            _busy--;
            Interlocked.Increment(ref FreeTotal);
        }
        public override string ToString()
        {
            return  $"{(Owner.Empty() ? "common" : Owner)}: {_busy}/{Size}/{FullSize}";
        }
    }
}
