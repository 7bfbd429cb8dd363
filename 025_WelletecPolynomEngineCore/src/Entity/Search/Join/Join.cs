/*
 * Holds the joins attached to a search query. Each Join records the classifier it brings in, an
 * alias and its own condition collection. JoinCollection creates joins for its owning SearchQuery
 * from either a runtime classifier or a CLR type, and resolves the type through the owner's model
 * manager. A type with no registered classifier logs a warning and yields null instead of
 * throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Core.Entity.Search.Join
{
    internal class Join : IJoin
    {
        internal Join(SearchQuery query)
        {
            Owner = query;
            // The condition collection is bound to this join, so every condition added through it
            // reports this join as its owner.
            Conditions = new JoinConditionCollection(this);
        }
        
        public ISearchQuery Owner { get; }
        public IRunTimeClassifier Classifier { get; set; }
        public IJoinConditionCollection Conditions { get; }
        public string Alias { get; set; }
    }

    internal class JoinCollection : IJoinCollection
    {
        private readonly SearchQuery _owner;
        private readonly List<IJoin> _items = new List<IJoin>();

        public JoinCollection(SearchQuery owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public ISearchQuery Owner => _owner;

        /// <summary>
        /// ElementAtOrDefault returns null for an index outside the list instead of throwing.
        /// </summary>
        public IJoin this[int index] => _items.ElementAtOrDefault(index);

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

        public IJoin Add(IRunTimeClassifier classifier)
        {
            Join join = new Join(Owner as SearchQuery);
            Add(join);
            join.Classifier = classifier;
            // The alias defaults to the classifier name; callers can overwrite it afterwards
            // through the settable Alias property.
            join.Alias = classifier.Name;
            return join;
        }

        public IJoin Add(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }
            
            // The lookup goes through the owning query's model manager; when no classifier matches
            // the type, control falls through to the warning and null result.
            if (_owner.ModelManager.TryGetClassifier(type, out var classifier))
            {
                return Add(classifier);
            }

            Logger.Current.Warn($"CoreObjectManagerPrivate.CreateSearchQuery Класс для типа \"{type.Name}\" не найден.");
            return null;
        }

        private void Add(IJoin join)
        {
            if (!_items.Contains(join))
            {
                _items.Add(join);
            }
        }

        public IEnumerator<IJoin> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
