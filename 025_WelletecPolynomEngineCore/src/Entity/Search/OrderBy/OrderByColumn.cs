/*
 * Keeps the ordering columns of a search query. OrderByColumnCollection resolves a member name
 * against the owning query's classifier, wraps the found member in an OrderByColumn tied to the
 * same query and appends it in call order. A name the classifier lacks logs a warning and returns
 * null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Search.OrderBy
{
    internal class OrderByColumn : IOrderByColumn
    {
        internal OrderByColumn(SearchQuery query, IRunTimeClassifierMember classifierMember)
        {
            Owner = query;
            ClassifierMember = classifierMember;
        }

        public ISearchQuery Owner { get; }
        public IRunTimeClassifierMember ClassifierMember { get; }
    }

    internal class OrderByColumnCollection : IOrderByColumnCollection
    {
        private readonly SearchQuery _owner;
        private readonly List<IOrderByColumn> _items = new List<IOrderByColumn>();

        public OrderByColumnCollection(SearchQuery owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public ISearchQuery Owner => _owner;

        /// <summary>
        /// Returns null for an out-of-range index rather than throwing.
        /// </summary>
        public IOrderByColumn this[int index] => _items.ElementAtOrDefault(index);

        private bool IsDisposed { get; set; }
        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        public IOrderByColumn Add(string memberName)
        {
            // Names are resolved only against the query's own classifier, which must be set; a
            // member of a joined classifier can be passed directly through the
            // IRunTimeClassifierMember overload instead.
            var cls = Owner.Classifier;
            if (cls.TryGetMember(memberName, out var classifierMember))
            {
                return Add(classifierMember);
            }

            Welletec.Polynom.Tools.Log.Logger.Current.Warn(
                $"CoreObjectManagerPrivate.CreateSearchQuery Член класса \"{memberName}\" для типа \"{cls.Name}\" не найден.");
            return null;
        }

        public IOrderByColumn Add(IRunTimeClassifierMember classifierMember)
        {
            // The owner is always a SearchQuery, because the constructor only accepts one, so this
            // cast never yields null.
            var orderByColumn=new OrderByColumn(Owner as SearchQuery, classifierMember);
            Add(orderByColumn);
            return orderByColumn;
        }

        private void Add(IOrderByColumn orderByColumn)
        {
            if (!_items.Contains(orderByColumn))
            {
                _items.Add(orderByColumn);
            }
        }

        public IEnumerator<IOrderByColumn> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
