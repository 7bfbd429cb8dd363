using System;
using Welletec.Polynom.Common.ManagedRef;

namespace Welletec.Polynom.Common.Internator
{
    public class SoftReferenceInternatorItem<TObj, TData> : ManagedRef.SoftReference<TObj, TData> where TObj : class
    {
        /// <summary>
        /// Сразу разрешим доступ к хеш-коду, чтобы не вычислять его лишний раз
        /// </summary>
        public readonly int Hash;

        /// <summary>
        /// The hash is taken once here, so the object must be non-null and its hash code must not
        /// change while it is held.
        /// </summary>
        public SoftReferenceInternatorItem(WeakReference<ISoftReferenceHolder> holder, TData data, TObj obj, TimeSpan timeSpan)
            : base(holder, data, obj, timeSpan)
        {
            Hash = obj.GetHashCode();
        }
    }
}
