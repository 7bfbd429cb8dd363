/*
 * Builds an EnumerableReader over a sequence, using a TypeMapping that the caller configures, or
 * one that maps all columns by default.
 */
using Welletec.Plm.Common.Expressions;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Welletec.Plm.Common.Mapping
{
    public static class EnumerableReader
    {
        public static EnumerableReader<T> Create<T>(IEnumerable<T> enumerable)
        {
            return Create(enumerable, m => m.MapAllColumns());
        }

        public static EnumerableReader<T> Create<T>(IEnumerable<T> enumerable, Func<TypeMapping<T>, TypeMapping<T>> mapping)
        {
            // The callback starts from a new, empty mapping, and whatever mapping it returns is
            // the one the reader uses.
            var map = mapping(new TypeMapping<T>());
            return new EnumerableReader<T>(enumerable, map);
        }
    }
}
