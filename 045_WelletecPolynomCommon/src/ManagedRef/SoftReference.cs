namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// Holds its object strongly for a span of time after the last access and weakly after it.
    /// Once the object has been collected, the holder is told through RemoveSoftReference. The
    /// shared processor drives the change-over.
    /// </summary>
    public class SoftReference<TObj, TData> : ISoftReference<TObj>, ISoftReferenceWithHolder, IDisposable where TObj : class
    {
        private readonly WeakReference<ISoftReferenceHolder> _holder;
        private readonly WeakReference<TObj> _weakReference;
        private readonly object _lock = new();
        private TObj _hardReference;
        private DateTime _hardUntilUtc;
        private bool _disposed;

        public SoftReference(WeakReference<ISoftReferenceHolder> holder, TData data, TObj obj, TimeSpan timeSpan)
        {
            _holder = holder;
            Data = data;
            _weakReference = new WeakReference<TObj>(obj);
            Hold(obj, timeSpan);
            SoftReferenceProcessorStatic.Instance.Register(this);
        }

        public TData Data { get; }

        public ISoftReferenceHolder Holder => _holder != null && _holder.TryGetTarget(out var holder) ? holder : null;

        public TObj StoredObject
        {
            get
            {
                lock (_lock)
                    return _hardReference ?? (_weakReference.TryGetTarget(out var obj) ? obj : null);
            }
        }

        /// <summary>
        /// Returns the object and keeps it strongly for timeSpan from now.
        /// </summary>
        public TObj GetStoredObject(TimeSpan timeSpan)
        {
            lock (_lock)
            {
                var obj = StoredObject;
                if (obj != null && !_disposed)
                    Hold(obj, timeSpan);
                return obj;
            }
        }

        private void Hold(TObj obj, TimeSpan timeSpan)
        {
            if (timeSpan <= TimeSpan.Zero)
                return;
            _hardReference = obj;
            var until = DateTime.UtcNow + timeSpan;
            if (until > _hardUntilUtc)
                _hardUntilUtc = until;
        }

        /// <summary>
        /// Drops the strong hold at once; the object stays reachable while others hold it.
        /// </summary>
        public void MakeWeak()
        {
            lock (_lock)
                _hardReference = null;
        }

        /// <summary>
        /// Returns false once this reference needs no more processing: disposed, or its object
        /// collected (the holder has then been told).
        /// </summary>
        public bool OnProcessorCallBack(DateTime utcNow)
        {
            lock (_lock)
            {
                if (_disposed)
                    return false;
                if (_hardReference != null && utcNow >= _hardUntilUtc)
                    _hardReference = null;
                if (_hardReference != null || _weakReference.TryGetTarget(out _))
                    return true;
            }
            Holder?.RemoveSoftReference(this);
            return false;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                _hardReference = null;
            }
        }
    }

    /// <summary>
    /// The one processor that checks every soft reference about once a second.
    /// </summary>
    public sealed class SoftReferenceProcessorStatic
    {
        // Declared before Instance: static initializers run in order and the constructor reads it.
        public static readonly TimeSpan Period = TimeSpan.FromSeconds(1);

        public static SoftReferenceProcessorStatic Instance { get; } = new();

        private readonly List<ISoftReference> _references = new();
        private readonly Timer _timer;
        private int _running;

        private SoftReferenceProcessorStatic()
        {
            _timer = new Timer(_ => Process(), null, Period, Period);
        }

        /// <summary>
        /// A hold shorter than the processor's period cannot be told apart from one period; a
        /// negative one means none.
        /// </summary>
        public TimeSpan CalculateTimeSpan(TimeSpan delay)
        {
            if (delay <= TimeSpan.Zero)
                return TimeSpan.Zero;
            return delay < Period ? Period : delay;
        }

        public void Register(ISoftReference softReference)
        {
            lock (_references)
                _references.Add(softReference);
        }

        private void Process()
        {
            if (Interlocked.Exchange(ref _running, 1) == 1)
                return;
            try
            {
                ISoftReference[] references;
                lock (_references)
                    references = _references.ToArray();
                var utcNow = DateTime.UtcNow;
                var finished = new HashSet<ISoftReference>(ReferenceEqualityComparer.Instance);
                foreach (var reference in references)
                {
                    try
                    {
                        if (!reference.OnProcessorCallBack(utcNow))
                            finished.Add(reference);
                    }
                    catch (Exception)
                    {
                        finished.Add(reference);
                    }
                }
                if (finished.Count > 0)
                    lock (_references)
                        _references.RemoveAll(finished.Contains);
            }
            finally
            {
                Volatile.Write(ref _running, 0);
            }
        }
    }
}
