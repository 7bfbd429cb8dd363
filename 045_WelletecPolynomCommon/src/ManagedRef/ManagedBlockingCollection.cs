namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// A producer/consumer collection over a store (a queue by default): takers wait until an item
    /// comes or adding is completed.
    /// </summary>
    public class ManagedBlockingCollection<T> : IDisposable
    {
        private readonly IManagedBlockingCollection<T> _store;
        private readonly object _lock = new();
        private bool _addingCompleted;

        public ManagedBlockingCollection() : this(new ManagedConcurentQueue<T>())
        {
        }

        public ManagedBlockingCollection(IManagedBlockingCollection<T> store)
        {
            _store = store;
        }

        public int Count
        {
            get
            {
                lock (_lock)
                    return _store.Count;
            }
        }

        public void Add(T item)
        {
            lock (_lock)
            {
                if (_addingCompleted)
                    throw new InvalidOperationException("Adding has been completed.");
                _store.Enqueue(item);
                Monitor.PulseAll(_lock);
            }
        }

        public bool Remove(T item)
        {
            lock (_lock)
                return _store is ICollection<T> collection && collection.Remove(item);
        }

        public void CompleteAdding()
        {
            lock (_lock)
            {
                _addingCompleted = true;
                Monitor.PulseAll(_lock);
            }
        }

        public bool TryTake(out T item, TimeSpan timeout) => TryTake(out item, (int)timeout.TotalMilliseconds);

        /// <summary>
        /// Waits up to millisecondsTimeout (-1: without limit); false when nothing came or adding
        /// is completed and the store is empty.
        /// </summary>
        public bool TryTake(out T item, int millisecondsTimeout)
        {
            var deadline = millisecondsTimeout < 0 ? DateTime.MaxValue : DateTime.UtcNow.AddMilliseconds(millisecondsTimeout);
            lock (_lock)
            {
                while (_store.Count == 0)
                {
                    var left = deadline - DateTime.UtcNow;
                    if (_addingCompleted || left <= TimeSpan.Zero)
                    {
                        item = default;
                        return false;
                    }
                    if (millisecondsTimeout < 0)
                        Monitor.Wait(_lock);
                    else
                        Monitor.Wait(_lock, left);
                }
                item = _store.Dequeue();
                return true;
            }
        }

        public IEnumerable<T> GetConsumingEnumerable()
        {
            while (TryTake(out var item, -1))
                yield return item;
        }

        public void Dispose()
        {
            CompleteAdding();
        }
    }
}
