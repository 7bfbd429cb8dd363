using System.Linq.Expressions;
using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.Interfaces;

namespace Welletec.Polynom.Api.Query
{
    /// <summary>
    /// Runs LINQ queries over an API collection: the collection's items are enumerated from the
    /// server and the rest of the query runs on them in the client.
    /// </summary>
    internal sealed class CollectionQueryProvider(IProxyClient proxyClient, ApiCollection collection) : QueryProvider
    {
        public IProxyClient ProxyClient { get; } = proxyClient;

        protected override Type RootElementType => QueryProvider.GetElementType(collection.GetType());

        protected override object Execute(Expression expression, Type elementType)
        {
            var local = new RootReplacer(collection).Visit(expression);
            return Expression.Lambda(local).Compile().DynamicInvoke();
        }

        private sealed class RootReplacer(ApiCollection collection) : ExpressionVisitor
        {
            protected override Expression VisitConstant(ConstantExpression node)
            {
                if (!ReferenceEquals(node.Value, collection))
                {
                    return node;
                }

                // The root becomes an in-memory query over the items the server enumerates.
                var itemType = QueryProvider.GetElementType(node.Type);
                var items = (System.Collections.IEnumerable)node.Type.GetMethod("GetDirectEnumerable")!.Invoke(collection, null);
                var typedItems = typeof(Enumerable).GetMethod(nameof(Enumerable.Cast))!.MakeGenericMethod(itemType).Invoke(null, [items]);
                var queryable = typeof(Queryable).GetMethods()
                    .First(m => m.Name == nameof(Queryable.AsQueryable) && m.IsGenericMethod)
                    .MakeGenericMethod(itemType).Invoke(null, [typedItems]);
                return Expression.Constant(queryable, typeof(IQueryable<>).MakeGenericType(itemType));
            }
        }
    }
}
