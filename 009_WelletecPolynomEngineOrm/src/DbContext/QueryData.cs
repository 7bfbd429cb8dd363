/*
 * Keeps a command text and a map from parameter name to DbType, so parameter values can later be
 * created with the recorded type. QueryManyData adds a bulk-copy description whose table is
 * exposed as VirtualTable.
 */
using System.Data;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbContext;

public class QueryData
{
    private readonly Dictionary<string, DbType> _columns = [];

    public string CommandText { get; set; }

    public void AddParameter(IColumn column)
    {
        // Names must be unique: a repeated name makes Dictionary.Add throw ArgumentException.
        _columns.Add(column.Name, column.Type);
    }

    public void AddParameter(ColumnInfo column)
    {
        _columns.Add(column.Name, column.Type);
    }

    public void AddParameter(string name, DbType type)
    {
        _columns.Add(name, type);
    }

    /// <summary> Получить тип параметра по имени. </summary>
    public DbType GetType(string name)
    {
        // Throws KeyNotFoundException for a name that was never added.
        return _columns[name];
    }

    /// <summary> Создание параметра по имени. </summary>
    public IDbDataParameter CreateParameter(IQuery query, string name, object value)
    {
        var type = GetType(name);
        return query.CreateParameter(name, type, value);
    }
}

public class QueryManyData : QueryData
{
    public BulkCopyQueryData WhereData { get; set; }

    /// <summary>
    /// Null whenever WhereData is null.
    /// </summary>
    public ITable VirtualTable => WhereData?.Table;
}
