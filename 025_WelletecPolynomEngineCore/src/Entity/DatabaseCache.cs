using System.Collections.Concurrent;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity
{
    /// <summary>
    /// Databases already laid out, keyed by (vault key, model hash); the first one stored under a
    /// key is the one every builder gets.
    /// </summary>
    internal static class DatabaseCache
    {
        private static readonly ConcurrentDictionary<KeyValuePair<Guid, Guid>, IDatabase> Items = new();

        public static IDatabase Get(KeyValuePair<Guid, Guid> key) => Items.TryGetValue(key, out var database) ? database : null;

        public static IDatabase Set(KeyValuePair<Guid, Guid> key, IDatabase database) => Items.GetOrAdd(key, database);
    }
}
