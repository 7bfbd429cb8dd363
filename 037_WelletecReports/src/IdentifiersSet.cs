/*
 * A Guid collection owned by a StatefulElement that rejects duplicates and marks its owner as
 * Changed whenever it is added to, cleared or removed from. Reads and enumeration go straight to
 * the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Welletec.Reports
{
    public class IdentifiersSet : ICollection<Guid>
    {
        private readonly List<Guid> _Items;

        internal IdentifiersSet(StatefulElement owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _Items = new List<Guid>();
        }

        internal IdentifiersSet(IEnumerable<Guid> items, StatefulElement owner)
        {
            Owner = owner ?? throw new ArgumentNullException(nameof(owner));
            _Items = new List<Guid>(items);
        }

        public StatefulElement Owner { get; }

        public int Count => _Items.Count;

        bool ICollection<Guid>.IsReadOnly => false;

        /// <summary>
        /// A repeated Guid throws DuplicatedItemException and leaves both the list and the owner
        /// state as they were.
        /// </summary>
        public void Add(Guid item)
        {
            if (Contains(item))
            {
                throw new DuplicatedItemException();
            }

            _Items.Add(item);
            Owner.SetState(StatefulElementState.Changed);
        }

        public void Clear()
        {
            _Items.Clear();
            Owner.SetState(StatefulElementState.Changed);
        }

        public bool Contains(Guid item) => _Items.Contains(item);

        public void CopyTo(Guid[] array, int arrayIndex) => _Items.CopyTo(array, arrayIndex);

        public IEnumerator<Guid> GetEnumerator() => _Items.GetEnumerator();

        /// <summary>
        /// The owner is marked Changed even when the Guid was not in the set and false is returned.
        /// </summary>
        public bool Remove(Guid item)
        {
            var result = _Items.Remove(item);
            Owner.SetState(StatefulElementState.Changed);
            return result;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
