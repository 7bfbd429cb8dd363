namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// Producer/consumer store of values grouped by key: GetCount tells how many wait under one key,
    /// TryTake takes the oldest value of any key, waiting until one comes.
    /// (Belongs to Welletec.Polynom.Common (045); kept here until that part holds it.)
    /// </summary>
    public class ManagedBlockingDictionary<TKey, TValue>
    {
        private readonly Dictionary<TKey, int> _counts = new();
        private readonly Queue<(TKey Key, TValue Value)> _queue = new();
        private readonly object _lock = new();

        public int GetCount(TKey key)
        {
            lock (_lock)
                return _counts.TryGetValue(key, out var count) ? count : 0;
        }

        public void Add(TKey key, TValue value)
        {
            lock (_lock)
            {
                _queue.Enqueue((key, value));
                _counts[key] = (_counts.TryGetValue(key, out var count) ? count : 0) + 1;
                Monitor.PulseAll(_lock);
            }
        }

        /// <summary> Waits up to millisecondsTimeout (-1: without limit); false when nothing came. </summary>
        public bool TryTake(out TValue value, int millisecondsTimeout)
        {
            lock (_lock)
            {
                while (_queue.Count == 0)
                {
                    if (millisecondsTimeout == 0 || !Monitor.Wait(_lock, millisecondsTimeout))
                    {
                        value = default;
                        return false;
                    }
                }

                var (key, item) = _queue.Dequeue();
                if (--_counts[key] == 0)
                    _counts.Remove(key);
                value = item;
                return true;
            }
        }
    }
}
