using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using Welletec.Polynom.Api;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Wrapper.FullMdm.Base
{
    /// <summary>
    /// An API collection over a wrapper collection: the items are read from the wrapper collection
    /// on every enumeration and shown as API objects; a change of the wrapper collection is passed
    /// on as a reset.
    /// </summary>
    public sealed class ApiReadOnlyCollection<T> : IApiReadOnlyCollection<T>, IList<T>, IWrapperHolder,
        Welletec.Polynom.Wrapper.Common.Extensions.Model.IModelCollection<T> where T : IApiObject
    {
        private readonly Func<IEnumerable<T>> _items;

        public ApiReadOnlyCollection(object wrapper, ApiObjectIdentifier identifier, Func<IEnumerable<T>> items)
        {
            Wrapper = wrapper;
            Identifier = identifier;
            _items = items;
            if (wrapper is INotifyCollectionChanged notifyCollectionChanged)
                notifyCollectionChanged.CollectionChanged += (_, _) =>
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public object Wrapper { get; }

        public ApiObjectIdentifier Identifier { get; }

        public int ObjectId => Identifier.ObjectId;

        public ObjectType ObjectType => Identifier.ObjectType;

        public bool IsValid() => Wrapper is not Welletec.Polynom.Wrapper.Common.Extensions.Model.IAbleToDie ableToDie || ableToDie.IsAlive;

        public event NotifyCollectionChangedEventHandler? CollectionChanged;

        public int Count => _items().Count();

        public bool IsReadOnly => true;

        public T this[int index]
        {
            get => _items().ElementAt(index);
            set => throw new NotSupportedException();
        }

        public IReadOnlyList<T> GetRange(int index = 0, int count = int.MaxValue) => _items().Skip(index).Take(count).ToList();

        public IEnumerator<T> GetEnumerator() => _items().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public Type ElementType => typeof(T);

        public Expression Expression => _items().AsQueryable().Expression;

        public IQueryProvider Provider => _items().AsQueryable().Provider;

        public bool Contains(T item) => _items().Contains(item);

        public int IndexOf(T item) => _items().ToList().IndexOf(item);

        public void CopyTo(T[] array, int arrayIndex) => _items().ToList().CopyTo(array, arrayIndex);

        public void Add(T item) => throw new NotSupportedException();

        public void Clear() => throw new NotSupportedException();

        public void Insert(int index, T item) => throw new NotSupportedException();

        public bool Remove(T item) => throw new NotSupportedException();

        public void RemoveAt(int index) => throw new NotSupportedException();

        // The collection's events are the wrapper collection's: subscribers are held by it.
        private Welletec.Polynom.Common.Subscriptions.IPublisher Publisher => (Welletec.Polynom.Common.Subscriptions.IPublisher)Wrapper;

        public bool CanEmit => Publisher.CanEmit;

        public void EmitEvent(Welletec.Polynom.Common.Subscriptions.Event anEvent) => Publisher.EmitEvent(anEvent);

        public IEnumerable<Welletec.Polynom.Common.Subscriptions.ISubscriber> Subscribers
        {
            get => Publisher.Subscribers;
            set => Publisher.Subscribers = value;
        }

        public Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager SubscriptionsManager => Publisher.SubscriptionsManager;
    }
}
