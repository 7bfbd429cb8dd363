using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Engine.Orm.DbContext;

/// <summary>
/// Stores prepared query descriptions by string key: one dictionary holds QueryData and one holds
/// BulkCopyQueryData. Each dictionary is guarded by locking on itself, so the two kinds never block
/// each other.
/// </summary>
public class QueryCache
{
    private readonly Dictionary<string, QueryData> _cache = [];
    private readonly Dictionary<string, BulkCopyQueryData> _bulkCache = [];

    public void Add(string key, QueryData data)
    {
        lock (_cache)
        {
            // A duplicate key keeps the first entry and only logs at info level.
            if (!_cache.TryAdd(key, data))
                Logger.Current.Info($"Запрос {data.CommandText} с ключом {key} уже существует.");
        }
    }

    /// <summary> Попытаться получить данные по ключу из кэша. </summary>
    public bool TryGetValue(string key, out QueryData data)
    {
        lock (_cache) return _cache.TryGetValue(key, out data);
    }

    public void Add(string key, BulkCopyQueryData data)
    {
        // Unlike the QueryData overload, Dictionary.Add throws ArgumentException when the key
        // already exists.
        lock (_bulkCache) _bulkCache.Add(key, data);
    }

    /// <summary> Попытаться получить данные по ключу из кэша. </summary>
    public bool TryGetValue(string key, out BulkCopyQueryData data)
    {
        lock (_bulkCache) return _bulkCache.TryGetValue(key, out data);
    }
}
