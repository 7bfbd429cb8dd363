using System.Linq.Expressions;

namespace Welletec.Polynom.Api.Query
{
    /// <summary>
    /// Base LINQ provider of API collections. Execute&lt;T&gt; takes the element type of the
    /// root collection and returns the query's result: a sequence or a single value.
    /// </summary>
    internal abstract class QueryProvider : IQueryProvider
    {
        public IQueryable CreateQuery(Expression expression)
        {
            var elementType = GetElementType(expression.Type);
            return (IQueryable)Activator.CreateInstance(typeof(ApiQuery<>).MakeGenericType(elementType), this, expression)!;
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return new ApiQuery<TElement>(this, expression);
        }

        object IQueryProvider.Execute(Expression expression)
        {
            return Execute(expression, RootElementType);
        }

        TResult IQueryProvider.Execute<TResult>(Expression expression)
        {
            return (TResult)Execute(expression, RootElementType);
        }

        public object Execute<T>(Expression expression)
        {
            return Execute(expression, typeof(T));
        }

        protected abstract Type RootElementType { get; }

        protected abstract object Execute(Expression expression, Type elementType);

        internal static Type GetElementType(Type sequenceType)
        {
            var enumerable = sequenceType.IsGenericType && sequenceType.GetGenericTypeDefinition() == typeof(IEnumerable<>)
                ? sequenceType
                : sequenceType.GetInterfaces().FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            return enumerable?.GetGenericArguments()[0] ?? sequenceType;
        }

        private sealed class ApiQuery<T>(QueryProvider provider, Expression expression) : IOrderedQueryable<T>
        {
            public Type ElementType => typeof(T);

            public Expression Expression { get; } = expression;

            public IQueryProvider Provider { get; } = provider;

            public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)provider.Execute(Expression, typeof(T))).GetEnumerator();

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
