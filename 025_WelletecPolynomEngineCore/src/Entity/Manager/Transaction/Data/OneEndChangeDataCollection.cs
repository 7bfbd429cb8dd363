/*
 * Records, per owning object identifier, the old and new object values of single-object
 * association ends changed within a transaction. Entries go into a dictionary of per-owner
 * OneEndItemDataCollection instances, each created on the first Add for its owner. Lookups go
 * owner first, then association end. Clone and Merge copy inner collections instead of sharing
 * them, so each outer collection can Dispose its own inner collections and then its dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class OneEndChangeDataCollection : IEnumerable<KeyValuePair<CoreObjectIdentifier, OneEndItemDataCollection>>, IDisposable
    {
        readonly CoreObjectTransaction _transaction;
        /// <summary>
        /// One inner collection per owner; an owner key appears only through Add, Merge or Clone.
        /// </summary>
        readonly ManagedDictionary<CoreObjectIdentifier, OneEndItemDataCollection> _items = new ManagedDictionary<CoreObjectIdentifier, OneEndItemDataCollection>();

        public OneEndChangeDataCollection(CoreObjectTransaction transaction)
        {
            _transaction = transaction;
        }

        public int Count => _items.Count;

        /// <summary>
        /// Gives each owner a fresh inner copy, so a later Add, Merge or Dispose on either
        /// collection leaves the other untouched; the transaction reference is shared, not copied.
        /// </summary>
        public OneEndChangeDataCollection Clone()
        {
            OneEndChangeDataCollection clone = new OneEndChangeDataCollection(_transaction);
            foreach (KeyValuePair<CoreObjectIdentifier, OneEndItemDataCollection> keyValue in _items)
            {
                clone.Add(keyValue.Key, keyValue.Value.Clone());
            }

            return clone;
        }

        void Add(CoreObjectIdentifier key, OneEndItemDataCollection value)
        {
            _items.Add(key, value);
        }

        /// <summary>
        /// Owner entries are created lazily; a second Add for the same owner and end appends rather
        /// than replaces, and lookups then see the newer value.
        /// </summary>
        public void Add(CoreObjectIdentifier identifier, IRunTimeClassifierMember associationEnd, OneEndItemData value)
        {
            OneEndItemDataCollection dict;
            if (!_items.TryGetValue(identifier, out dict))
            {
                dict = new OneEndItemDataCollection();
                _items.Add(identifier, dict);
            }

            dict.Add(associationEnd, value);
        }

        public bool Remove(CoreObjectIdentifier owner)
        {
            return _items.Remove(owner);
        }

        public bool TryGetValue(CoreObjectIdentifier owner, out OneEndItemDataCollection value)
        {
            return _items.TryGetValue(owner, out value);
        }

        /// <summary>
        /// When the owner is missing the result is Empty; when only the end is missing the inner
        /// lookup yields default, which also has both values null.
        /// </summary>
        public bool TryGetValue(CoreObjectIdentifier owner, IRunTimeClassifierMember associationEnd, out OneEndItemData value)
        {
            OneEndItemDataCollection dict;
            if (_items.TryGetValue(owner, out dict))
            {
                return dict.TryGetValue(associationEnd, out value);
            }

            value = OneEndItemData.Empty;
            return false;
        }

        /// <summary>
        /// Existing owners get the source entries appended after their own, so source values win
        /// later lookups; new owners receive a clone, keeping the source free to dispose its inner
        /// collections.
        /// </summary>
        public void Merge(OneEndChangeDataCollection source)
        {
            foreach (KeyValuePair<CoreObjectIdentifier, OneEndItemDataCollection> keyValue in source)
            {
                OneEndItemDataCollection dict;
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
        /// Drops owner entries without calling Dispose on their inner collections.
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }

        public IEnumerator<KeyValuePair<CoreObjectIdentifier, OneEndItemDataCollection>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Disposes every inner collection first, then the dictionary itself.
        /// </summary>
        public void Dispose()
        {
            foreach (KeyValuePair<CoreObjectIdentifier, OneEndItemDataCollection> keyValue in _items)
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
