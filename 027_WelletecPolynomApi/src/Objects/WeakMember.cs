/*
 * Holds a target weakly but remembers whether it was null: TryGetTarget then succeeds with null,
 * telling a stored null apart from a collected object, which yields false.
 */
using System;

namespace Welletec.Polynom.Api.Objects
{
    internal class WeakMember<T>
        where T : class
    {
        private readonly bool _isNull;
        private readonly WeakReference<T> _weakReference;

        public WeakMember(T target)
        {
            _weakReference = new WeakReference<T>(target);
            _isNull = target == null;
        }

        public bool TryGetTarget(out T target)
        {
            if(_isNull)
            {
                target = default(T);
                return true;
            }

            return _weakReference.TryGetTarget(out target);
        }
    }
}
