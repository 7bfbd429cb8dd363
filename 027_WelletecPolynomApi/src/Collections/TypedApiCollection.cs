/*
 * Gives a typed, LINQ-queryable view of a collection owned by an API object. Its root Expression
 * is a constant of the collection itself. When enumeration sees that root, it yields a
 * DirectEnumerable whose factory asks the proxy client for collection data, wraps it in a
 * CollectionEnumerator and registers it as a client-side entity. Any other expression is passed to
 * the CollectionQueryProvider to execute. GetRange fetches a slice through the proxy client while
 * holding the provider's lock.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enumerators;
using Welletec.Polynom.Api.Objects;
using Welletec.Polynom.Api.Query;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Welletec.Polynom.Api.Collections
{
    internal class TypedApiCollection<T> : ApiCollection, IApiReadOnlyCollection<T>, IApiEntity
            where T : class, IApiObject
    {
        private readonly QueryProvider _provider;

        public TypedApiCollection(ApiObject owner) : base(owner, owner.ProxyClient.Session.ObjectIdGenerator)
        {
            _provider = new CollectionQueryProvider(owner.ProxyClient, this);
            // This constant root of the instance itself is exactly what IsDirectEnumerable looks
            // for.
            Expression = Expression.Constant(this);
        }

        /// <summary>
        /// Takes a given identifier instead of drawing a new one from the session's
        /// ObjectIdGenerator as the other constructor does.
        /// </summary>
        public TypedApiCollection(ApiObject owner, ApiObjectIdentifier collectionIdentifier) : base(owner, collectionIdentifier)
        {
            _provider = new CollectionQueryProvider(owner.ProxyClient, this);
            Expression = Expression.Constant(this);
        }

        public IEnumerator<T> GetEnumerator()
        {
            var enumerable = (IEnumerable<T>)(IsDirectEnumerable() ? GetDirectEnumerable() : _provider.Execute<T>(Expression));
            return enumerable.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            IEnumerable enumerable = IsDirectEnumerable() ?
                (IEnumerable)GetDirectEnumerable() : (IEnumerable)_provider.Execute<object?>(Expression);
            return enumerable.GetEnumerator();
        }

        /// <summary>
        /// With the defaults (index 0, count int.MaxValue) it requests everything from the start.
        /// The lock on _provider lets only one range request per collection run at a time.
        /// </summary>
        public IReadOnlyList<T> GetRange(int index = 0, int count = int.MaxValue)
        {
            lock (_provider)
            {
                return ProxyClient.GetCollectionRange<T>(this, index, count);
            }
        }

        public Expression Expression { get; }

        public Type ElementType => typeof(T);

        public IQueryProvider Provider => _provider;

        /// <summary>
        /// True only when the expression is a constant node whose static type is this runtime type
        /// and whose value is this very instance.
        /// </summary>
        private bool IsDirectEnumerable()
        {
            return
                Expression.NodeType == ExpressionType.Constant &&
                Expression.Type == GetType() &&
                ((ConstantExpression)Expression).Value == this;
        }

        private CollectionEnumerator<T> GetCollectionEnumerator()
        {
            ApiDataCollection<T> apiDataCollection = ProxyClient.CreateCollectionEnumerator<T>(this);
            CollectionEnumerator<T> collectionEnumerator = new CollectionEnumerator<T>(this, ProxyClient, apiDataCollection);
            // Callers receive the object returned by registration, not the local one.
            return ProxyClient.RegisterClientSideEntity(collectionEnumerator);
        }

        public object? GetDirectEnumerable()
        {
            return new DirectEnumerable<T>(GetCollectionEnumerator);
        }
    }
}
