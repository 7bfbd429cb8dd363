/*
 * Holds per-item change data for one many end, keyed by object, and keeps insertion order by
 * stamping each entry with its position at the time it was added. Enumeration sorts by that stamp,
 * and copying re-adds entries in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class ItemDataCollection : IEnumerable<KeyValuePair<ICoreObject, ManyEndItemData>>, IDisposable
    {
        private readonly ManagedDictionary<ICoreObject, ManyEndItemData> _items = new ManagedDictionary<ICoreObject, ManyEndItemData>();

        public ItemDataCollection()
        { }

        /// <summary>
        /// Re-adding in enumeration order renumbers the stamps densely: entries stamped 0 and 2 in
        /// the source become 0 and 1 in the copy.
        /// </summary>
        public ItemDataCollection(ItemDataCollection collection)
        {
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }

            foreach (var item in collection)
            {
                Add(item.Key, item.Value);
            }
        }

        public int Count
        {
            get { return _items.Count; }
        }

        /// <summary>
        /// The first value for a key wins, and later adds of the same key are ignored. The stamp is
        /// the count before insertion, so the third distinct key gets index 2.
        /// </summary>
        public void Add(ICoreObject key, ManyEndItemData value)
        {
            if(!_items.ContainsKey(key))
                _items.Add(key, new ManyEndItemData(value, _items.Count));
        }

        public void Add(IDictionary<ICoreObject, ManyEndItemData> items)
        {
            foreach (var item in items)
            {
                Add(item.Key, item.Value);
            }
        }

        public bool Remove(ICoreObject identifier)
        {
            return _items.Remove(identifier);
        }

        public bool Contains(ICoreObject identifier)
        {
            return _items.ContainsKey(identifier);
        }

        public ItemDataCollection Clone()
        {
            return new ItemDataCollection(this);
        }

        /// <summary>
        /// Производит слияние коллекций.
        /// Если элемент присутствует в обеих коллекциях, то остается значение из текущей
        /// Если элемента нет в текущей, то он просто добавляется
        /// </summary>
        public void Merge(ItemDataCollection source)
        {
            // Iterates the raw dictionary rather than the sorted enumerator, so keys new to this
            // collection are stamped in that dictionary's order and appended after the existing
            // ones.
            foreach (var item in source._items)
            {
                Add(item.Key, item.Value);
            }
        }

        public bool Any()
        {
            return _items.Any();
        }

        /// <summary>
        /// Returns an enumerator over a sorted copy, so the collection can change while it is being
        /// iterated.
        /// </summary>
        public IEnumerator<KeyValuePair<ICoreObject, ManyEndItemData>> GetEnumerator()
        {
            return _items.OrderBy(t => t.Value.Index).ToList().GetEnumerator();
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
