/*
 * Holds one owner's attribute changes as an append-only list of attribute and value pairs, with
 * duplicates kept. It offers no lookup by attribute, so callers must enumerate. Clone and Merge
 * copy the struct values, and Merge appends source pairs after existing ones, leaving earlier
 * entries for the same attribute in place.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class PrimitiveEndItemDataCollection : IEnumerable<KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData>>, IDisposable
    {
        readonly ManagedBag<KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData>> _items = new ManagedBag<KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData>>();

        public int Count => _items.Count;

        public void Add(IRunTimeAttribute key, PrimitiveEndItemData value)
        {
            _items.Add(new KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData>(key, value));
        }

        /// <summary>
        /// Builds a separate bag, so the clone can be disposed independently of this collection.
        /// </summary>
        public PrimitiveEndItemDataCollection Clone()
        {
            PrimitiveEndItemDataCollection clone = new PrimitiveEndItemDataCollection();
            foreach (KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData> keyValue in _items)
            {
                clone.Add(keyValue.Key, keyValue.Value);
            }

            return clone;
        }

        public void Merge(PrimitiveEndItemDataCollection source)
        {
            foreach (KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData> keyValue in source)
            {
                Add(keyValue.Key, keyValue.Value);
            }
        }

        public IEnumerator<KeyValuePair<IRunTimeAttribute, PrimitiveEndItemData>> GetEnumerator()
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
