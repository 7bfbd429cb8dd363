/*
 * Keeps attribute value changes per owner identifier, each owner holding a
 * PrimitiveEndItemDataCollection of attribute and old/new value pairs. Add creates an owner's
 * inner collection on first use and appends to it after that. Clone and Merge copy inner
 * collections instead of sharing them, so each outer collection can Dispose its own inner
 * collections and then its dictionary. Only owner-level lookup is offered; finding a single
 * attribute means enumerating the returned inner collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

// ReSharper disable InconsistentlySynchronizedField

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class PrimitiveEndChangeDataCollection : IEnumerable<KeyValuePair<CoreObjectIdentifier, PrimitiveEndItemDataCollection>>, IDisposable
    {
        readonly CoreObjectTransaction _transaction;

        readonly ManagedDictionary<CoreObjectIdentifier, PrimitiveEndItemDataCollection> _items = new ManagedDictionary<CoreObjectIdentifier, PrimitiveEndItemDataCollection>();

        public PrimitiveEndChangeDataCollection(CoreObjectTransaction transaction)
        {
            _transaction = transaction;
        }

        public int Count => _items.Count;

        /// <summary>
        /// Deep copy at the owner level; the pairs are copied by value, but the objects referenced
        /// as old and new values are shared.
        /// </summary>
        public PrimitiveEndChangeDataCollection Clone()
        {
            PrimitiveEndChangeDataCollection clone = new PrimitiveEndChangeDataCollection(_transaction);
            foreach (var value in _items)
            {
                clone.Add(value.Key, value.Value.Clone());
            }

            return clone;
        }

        void Add(CoreObjectIdentifier key, PrimitiveEndItemDataCollection value)
        {
            _items.Add(key, value);
        }

        /// <summary>
        /// Repeated adds for the same owner and attribute append another pair rather than replacing
        /// the first.
        /// </summary>
        public void Add(CoreObjectIdentifier identifier, IRunTimeAttribute associationEnd, PrimitiveEndItemData value)
        {
            PrimitiveEndItemDataCollection dict;
            if (!_items.TryGetValue(identifier, out dict))
            {
                dict = new PrimitiveEndItemDataCollection();
                _items.Add(identifier, dict);
            }

            dict.Add(associationEnd, value);
        }

        public bool Remove(CoreObjectIdentifier owner)
        {
            return _items.Remove(owner);
        }

        public bool TryGetValue(CoreObjectIdentifier owner, out PrimitiveEndItemDataCollection value)
        {
            return _items.TryGetValue(owner, out value);
        }

        /// <summary>
        /// Appends source pairs to existing owners and clones inner collections for owners not yet
        /// present, so the source can later be disposed without affecting this collection.
        /// </summary>
        public void Merge(PrimitiveEndChangeDataCollection source)
        {
            foreach (KeyValuePair<CoreObjectIdentifier, PrimitiveEndItemDataCollection> keyValue in source)
            {
                PrimitiveEndItemDataCollection dict;
                if (_items.TryGetValue(keyValue.Key, out dict))
                {
                    dict.Merge(keyValue.Value);
                }
                else
                {
                    _items.Add(keyValue.Key, keyValue.Value.Clone());
                }
            }
        }

        /// <summary>
        /// Removes owner entries without disposing their inner collections.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<KeyValuePair<CoreObjectIdentifier, PrimitiveEndItemDataCollection>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Inner collections are disposed first, then the dictionary.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, PrimitiveEndItemDataCollection> keyValue in _items)
            {
                keyValue.Value?.Dispose();
            }

            _items?.Dispose();
        }

        public bool Contains(CoreObjectIdentifier identificable)
        {
            return _items.ContainsKey(identificable);
        }
    }
}
