using System.Data;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// SQL type names of a dialect by DbType. A name registered with a capacity serves lengths up to
/// that capacity (the smallest fitting one wins); the plain name serves the rest. In a name, $l,
/// $p and $s stand for length, precision and scale.
/// </summary>
internal class TypeNames
{
    private readonly Dictionary<DbType, SortedList<int, string>> _weighted = [];
    private readonly Dictionary<DbType, string> _defaults = [];

    public void Put(DbType typecode, string value)
    {
        _defaults[typecode] = value;
    }

    public void Put(DbType typecode, int capacity, string value)
    {
        if (!_weighted.TryGetValue(typecode, out var map))
            _weighted[typecode] = map = [];
        map[capacity] = value;
    }

    public string Get(DbType typecode, int length, int precision, int scale)
    {
        string result = null;
        if (length > 0 && _weighted.TryGetValue(typecode, out var map))
        {
            foreach (var entry in map)
            {
                if (length <= entry.Key)
                {
                    result = entry.Value;
                    break;
                }
            }
        }

        if (result == null && !_defaults.TryGetValue(typecode, out result))
            throw new ArgumentException($"No type name is registered for {typecode}.", nameof(typecode));

        return result.Replace("$l", length.ToString())
            .Replace("$p", precision.ToString())
            .Replace("$s", scale.ToString());
    }

    /// <summary> The DbType a server type name (as INFORMATION_SCHEMA gives it) stands for. </summary>
    public DbType GetByString(string columnType)
    {
        var name = columnType.Trim().ToLowerInvariant();
        var bare = name.Split('(')[0].Trim();
        // INFORMATION_SCHEMA spells out the names the dialects register by their short forms.
        bare = bare switch
        {
            "character varying" => "varchar",
            "character" => "char",
            "timestamp without time zone" => "timestamp",
            "timestamp with time zone" => "timestamptz",
            "time without time zone" => "time",
            _ => bare,
        };
        foreach (var pair in _defaults)
        {
            var registered = pair.Value.ToLowerInvariant();
            if (registered == name || registered.Split('(')[0].Trim() == bare)
                return pair.Key;
        }

        foreach (var pair in _weighted)
        {
            foreach (var value in pair.Value.Values)
            {
                if (value.ToLowerInvariant().Split('(')[0].Trim() == bare)
                    return pair.Key;
            }
        }

        throw new ArgumentException($"Unknown column type '{columnType}'.", nameof(columnType));
    }
}
