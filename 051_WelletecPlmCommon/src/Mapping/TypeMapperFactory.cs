/*
 * Gives out one compiled mapper for each mapping of T, caching it so the expression compile in
 * TypeMapper runs once for each mapping the comparer treats as equal.
 */
using System.Collections.Generic;

namespace Welletec.Plm.Common.Mapping
{
    public static class TypeMapperFactory<T>
    {
        public static ITypeMapper<T> GetMapperFor(TypeMapping<T> mapping)
        {
            return Cache.GetOrAdd(mapping);
        }

        private static readonly MapperCache Cache = new();

        private class MapperCache
        {
            private readonly object _syncObj = new();
            /// <summary>
            /// Because keys use TypeMappingEqualityComparer, separate mapping instances that it
            /// treats as equal share one mapper.
            /// </summary>
            private readonly Dictionary<TypeMapping<T>, ITypeMapper<T>> _mappers = new(new TypeMappingEqualityComparer<T>());

            public ITypeMapper<T> GetOrAdd(TypeMapping<T> mapping)
            {
                // The lock covers both the lookup and the insert, so concurrent callers cannot
                // build two mappers for the same mapping.
                lock (_syncObj)
                {
                    if (_mappers.TryGetValue(mapping, out var tm))
                        return tm;
                    return _mappers[mapping] = new TypeMapper<T>(mapping);
                }
            }
        }
    }
}
