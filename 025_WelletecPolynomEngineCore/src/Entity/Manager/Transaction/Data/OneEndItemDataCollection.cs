/*
 * Holds one owner's association-end changes as an append-only list of end and value pairs, in
 * which the same end may appear more than once. Lookups compare ends by reference and scan from
 * the newest entry, so the latest Add for an end is what TryGetValue reports. Enumeration still
 * yields every recorded pair, including entries that a later Add has shadowed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class OneEndItemDataCollection : IEnumerable<KeyValuePair<IRunTimeClassifierMember, OneEndItemData>>, IDisposable
    {
        readonly ManagedBag<KeyValuePair<IRunTimeClassifierMember, OneEndItemData>> _items = new ManagedBag<KeyValuePair<IRunTimeClassifierMember, OneEndItemData>>();

        public int Count => _items.Count;

        public void Add(IRunTimeClassifierMember key, OneEndItemData value)
        {
            _items.Add(new KeyValuePair<IRunTimeClassifierMember, OneEndItemData>(key, value));
        }

        /// <summary>
        /// Walks from the last index down: after Add(end, A) then Add(end, B), Count is 2 and the
        /// result is B; a miss yields default with both values null.
        /// </summary>
        public bool TryGetValue(IRunTimeClassifierMember key, out OneEndItemData value)
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                KeyValuePair<IRunTimeClassifierMember, OneEndItemData> kvp = _items[i];
                if (ReferenceEquals(kvp.Key, key))
                {
                    value = kvp.Value;
                    return true;
                }
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Copies each pair; the struct values are copied, but the ICoreObject references inside
        /// them still point to the same objects.
        /// </summary>
        public OneEndItemDataCollection Clone()
        {
            OneEndItemDataCollection clone = new OneEndItemDataCollection();
            foreach (KeyValuePair<IRunTimeClassifierMember, OneEndItemData> keyValue in _items)
            {
                clone.Add(keyValue.Key, keyValue.Value);
            }

            return clone;
        }

        /// <summary>
        /// Appends rather than replaces, so merged entries shadow earlier ones with the same end in
        /// TryGetValue.
        /// </summary>
        public void Merge(OneEndItemDataCollection source)
        {
            foreach (KeyValuePair<IRunTimeClassifierMember, OneEndItemData> keyValue in source)
            {
                Add(keyValue.Key, keyValue.Value);
            }
        }

        /// <summary>
        /// Matches by reference, like TryGetValue.
        /// </summary>
        public bool Contains(IRunTimeClassifierMember key)
        {
            return _items.Any(t => ReferenceEquals(t.Key, key));
        }

        public IEnumerator<KeyValuePair<IRunTimeClassifierMember, OneEndItemData>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            _items?.Dispose();
        }
    }
}
