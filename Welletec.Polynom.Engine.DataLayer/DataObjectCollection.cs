using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.DataLayer
{
    /// <summary>
    /// The stored items of one many-end member: the identifiers of the linked objects. Concrete
    /// forms are in DataLayer.Collections (unordered, ordered, and keyed by association object).
    /// Each collection guards itself with its own lock.
    /// </summary>
    public abstract class DataObjectCollection : IEnumerable<CoreObjectIdentifierEx>
    {
        protected readonly object SyncRoot = new object();

        public abstract int Count { get; }

        public abstract bool Contains(CoreObjectIdentifierEx item);

        /// <summary>
        /// True when the object is held in either form (persisted or transient).
        /// </summary>
        public bool Contains(CoreObjectIdentifier identifier) =>
            Contains(new CoreObjectIdentifierEx(identifier)) || Contains(new CoreObjectIdentifierEx(identifier, true));

        public abstract bool Remove(CoreObjectIdentifierEx item);

        public abstract void Clear();

        public abstract void SetCapacity(int capacity);

        public abstract DataObjectCollection Clone();

        protected abstract IReadOnlyList<CoreObjectIdentifierEx> Snapshot();

        public IEnumerator<CoreObjectIdentifierEx> GetEnumerator() => Snapshot().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
