/*
 * Groups item change data by runtime role, with one ItemDataCollection per role created on the
 * first add for that role. Clone and Merge copy the per-role collections rather than sharing them,
 * and Dispose disposes every inner collection before the dictionary itself.
 */
using Welletec.Polynom.Common.ManagedRef;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Metamodel.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    internal class ManyEndItemDataCollection : IEnumerable<KeyValuePair<IRunTimeRole, ItemDataCollection>>, IDisposable
    {
        private readonly ManagedDictionary<IRunTimeRole, ItemDataCollection> _items = new ManagedDictionary<IRunTimeRole, ItemDataCollection>();

        public int Count
        {
            get { return _items.Count; }
        }

        public int Index
        {
            get; set;
        }

        /// <summary>
        /// Inserts without checking for the key; only Clone and Merge call it, each time for a role
        /// not yet present in the receiving collection.
        /// </summary>
        private void Add(IRunTimeRole key, ItemDataCollection value)
        {
            _items.Add(key, value);
        }

        /// <summary>
        /// Добавление данных по роли
        /// </summary>
        /// <param name="member">Роль</param>
        /// <param name="item">Элемент</param>
        /// <param name="data">Данные элемента</param>
        public ItemDataCollection Add(IRunTimeRole member, ICoreObject item, ManyEndItemData data)
        {
            // Returns the role's collection so the caller can keep working with it; the item is
            // ignored if that role already holds it, as ItemDataCollection.Add keeps the first
            // value.
            if (!_items.TryGetValue(member, out ItemDataCollection itemDataCollection))
            {
                itemDataCollection = new ItemDataCollection();
                _items.Add(member, itemDataCollection);
            }

            itemDataCollection.Add(item, data);

            return itemDataCollection;
        }

        public bool Remove(IRunTimeRole key)
        {
            return _items.Remove(key);
        }

        /// <summary>
        /// Hands out a detached dictionary built from the sorted enumerator, so edits to it do not
        /// reach this collection; on a miss the out value is an empty dictionary, not null.
        /// </summary>
        public bool TryGetValue(IRunTimeRole key, out Dictionary<ICoreObject, ManyEndItemData> value)
        {
            if (_items.TryGetValue(key, out ItemDataCollection result))
            {
                value = result.ToDictionary(i => i.Key, i => i.Value);
                return true;
            }

            value = new Dictionary<ICoreObject, ManyEndItemData>();
            return false;
        }


        public bool TryGetValue(IRunTimeRole key, out ItemDataCollection value)
        {
            return _items.TryGetValue(key, out value);
        }

        /// <summary>
        /// Клонирование текущего объекта
        /// </summary>
        public ManyEndItemDataCollection Clone()
        {
            // Each role's collection is cloned, which also renumbers its stamps from zero.
            ManyEndItemDataCollection result = new ManyEndItemDataCollection();
            foreach (var item in _items)
            {
                result.Add(item.Key, item.Value.Clone());
            }

            return result;
        }

        /// <summary>
        /// Производит слияние коллекций.
        /// Если коллекция присутствует в обеих коллекциях, то в текущую добавляются отсутствующие в ней элементы из source
        /// Если коллекции нет в текущей, то она просто добавляется
        /// </summary>
        public void Merge(ManyEndItemDataCollection source)
        {
            foreach (var item in source)
            {
                // Existing roles keep their values and gain only missing items, while an unknown
                // role receives a clone, so later changes to source do not leak in.
                if (_items.TryGetValue(item.Key, out ItemDataCollection dataCollection))
                {
                    dataCollection.Merge(item.Value);
                }
                else
                {
                    Add(item.Key, item.Value.Clone());
                }
            }
        }

        public IEnumerator<KeyValuePair<IRunTimeRole, ItemDataCollection>> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            // Inner collections are disposed here explicitly, before the dictionary that
            // references them.
            foreach (var item in _items)
            {
                item.Value?.Dispose();
            }
            _items?.Dispose();
        }
    }
}
