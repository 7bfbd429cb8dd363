/*
 * Compiles a column mapping into a single delegate that copies each column's value from an object
 * into an object array, in column order. The constructor builds and compiles the delegate once.
 * Each ReadValues call then only runs that delegate, so the array passed in must have at least as
 * many slots as there are columns.
 */
using Welletec.Plm.Common.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Mapping
{
    internal class TypeMapper<T> : ITypeMapper<T>
    {
        private readonly Action<T, object[]> _readValuesDelegate;

        public TypeMapper(TypeMapping<T> mapping)
        {
            _readValuesDelegate = BuildGetValuesLambda(mapping.Columns);
        }

        public void ReadValues(T obj, object?[] values)
        {
            _readValuesDelegate(obj, values!);
        }

        private Action<T, object[]> BuildGetValuesLambda(IEnumerable<ColumnMapping> columns)
        {
            var obj = Expression.Parameter(typeof(T), "obj");
            var arr = Expression.Parameter(typeof(object[]), "arr");
            var expressions = new List<Expression>();
            var i = 0;
            foreach (var c in columns)
            {
                // Each column's slot is its position in the enumeration, so a mapping with three
                // columns fills arr[0], arr[1] and arr[2].
                var e1 = Expression.ArrayAccess(arr, Expression.Constant(i));
                var e2 = CreateReadValueExpression(c, obj);
                var assign = Expression.Assign(e1, e2);
                expressions.Add(assign);
                i++;
            }

            var body = Expression.Block(expressions);
            var lambda = Expression.Lambda<Action<T, object[]>>(body, obj, arr);
            return lambda.Compile();
        }

        private static Expression CreateReadValueExpression(ColumnMapping c, ParameterExpression obj)
        {
            var accType = c.Accessor.ReturnType;
            var param = c.Accessor.Parameters.Single();
            var underlyingType = Nullable.GetUnderlyingType(accType);
            // The accessor's own parameter is replaced by the shared obj parameter, so every
            // column reads from the same object inside one lambda.
            Expression right = LambdaParameterReplacer.Replace(c.Accessor, param, obj);
            if (underlyingType is not null)
            {
                // A nullable result with no value is stored as null; otherwise it is converted to
                // object.
                right = Expression.Condition(
                    Expression.Property(right, nameof(Nullable<int>.HasValue)),
                    Expression.Convert(right, typeof(object)),
                    Expression.Constant(null));
            }
            else if (accType.IsValueType)
            {
                // Other value types are boxed to fit the object array, and reference types are
                // assigned unchanged.
                right = Expression.Convert(right, typeof(object));
            }

            return right;
        }
    }
}
