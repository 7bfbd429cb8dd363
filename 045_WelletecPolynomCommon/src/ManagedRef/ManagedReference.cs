namespace Welletec.Polynom.Common.ManagedRef
{
    /// <summary>
    /// A reference that can be switched between weak and strong at run time.
    /// </summary>
    public class ManagedReference<T> where T : class
    {
        private readonly object _lock = new();
        private WeakReference<T> _weakReference;
        private T _hardReference;

        public ManagedReference(WeakReference<T> weakReference)
        {
            _weakReference = weakReference;
        }

        /// <summary>
        /// Holds the target strongly, if it is still alive.
        /// </summary>
        public void MakeHardReference()
        {
            lock (_lock)
                _hardReference = _weakReference.TryGetTarget(out var target) ? target : null;
        }

        public void MakeWeakReference()
        {
            lock (_lock)
                _hardReference = null;
        }

        /// <summary>
        /// Replaces the target; a strong hold moves to the new target.
        /// </summary>
        public void SetTarget(WeakReference<T> weakReference)
        {
            lock (_lock)
            {
                var hard = _hardReference != null;
                _weakReference = weakReference;
                _hardReference = hard && weakReference.TryGetTarget(out var target) ? target : null;
            }
        }

        public bool TryGetTarget(out T target)
        {
            lock (_lock)
            {
                target = _hardReference;
                return target != null || _weakReference.TryGetTarget(out target);
            }
        }
    }
}
