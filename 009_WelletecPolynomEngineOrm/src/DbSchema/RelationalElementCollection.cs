/*
 * Stores schema elements by name in a dictionary for lookups and in a list for insertion order,
 * updating both on every add, remove and clear. Name keys are upper-cased, so lookups ignore case:
 * an element named Orders is stored under ORDERS and found by this["orders"]. Positional indexing,
 * enumeration, CopyTo and ToList follow the list order.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema
{
    internal abstract class RelationalElementCollection<TElement> : IRelationalElementCollection<TElement> where TElement : IRelationalElement
    {
        private readonly Dictionary<string, TElement> _items = new Dictionary<string, TElement>();
        private readonly List<TElement> _itemsByOrder = new List<TElement>();

        protected RelationalElementCollection()
        {
        }

        protected Dictionary<string, TElement> Items => _items;

        public TElement this[int index] => _itemsByOrder[index];
        public TElement this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException(name);
                }


                // A missing name throws KeyNotFoundException from the dictionary; TryGetValue is
                // the non-throwing form.
                return _items[name.ToUpper()];

            }
        }

        public bool TryGetValue(string name, out TElement element)
        {
            return _items.TryGetValue(name.ToUpper(), out element);
        }

        public bool Contains(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(name);
            }

            return _items.ContainsKey(name.ToUpper());
        }

        public int Count => _items.Count;

        public bool IsReadOnly => false;

        public void Add(TElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException(nameof(element));
            }

            try
            {
                // The dictionary add runs first, so a duplicate name throws before the list is
                // touched and the two stores stay consistent.
                _items.Add(element.Name.ToUpper(), element);
                _itemsByOrder.Add(element);
            }
            catch (Exception e)
            {
                // The dictionary's exception is wrapped with a message that names the element.
                throw new Exception(string.Format(Resources.ErrorStrings.AddRelationalElement, element.Name), e);
            }
        }

        public void Clear()
        {
            _items.Clear();
            _itemsByOrder.Clear();
        }

        public bool Contains(TElement element)
        {
            // Matches by value rather than by name, scanning the dictionary.
            return _items.ContainsValue(element);
        }

        public void CopyTo(TElement[] array, int arrayIndex)
        {
            _itemsByOrder.ToArray().CopyTo(array, arrayIndex);
        }

        public bool Remove(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(name);
            }

            return _items.TryGetValue(name.ToUpper(), out var element) && Remove(element);
        }

        public bool Remove(TElement element)
        {
            if (element == null)
            {
                return false;
            }

            // The key is recomputed from the element's current name, so an element must be removed
            // before it is renamed, as Schema.RenameTable does.
            if (Contains(element))
            {
                _items.Remove(element.Name.ToUpper());
                _itemsByOrder.Remove(element);
                return true;
            }

            return false;
        }

        public int IndexOf(string name)
        {
            // Returns the insertion position of the named element, or -1 when the name is absent.
            return _items.TryGetValue(name.ToUpper(), out var element) ? _itemsByOrder.IndexOf(element) : -1;
        }

        public List<TElement> ToList()
        {
            // Returns a copy, so later changes to the collection do not affect it.
            return _itemsByOrder.ToList();
        }

        public IEnumerator<TElement> GetEnumerator()
        {
            return ((IEnumerable<TElement>)_itemsByOrder).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
