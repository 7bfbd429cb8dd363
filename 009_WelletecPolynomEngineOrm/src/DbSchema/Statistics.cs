/*
 * Keeps the set of columns a table statistics object covers, keyed by each column's ToString text.
 * Its driver is taken from the owning table.
 */
using System.Linq;

using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Класс описывает статистику таблицы в базе данных.
/// </summary>
internal abstract class Statistics : RelationalElement, IStatistics
{
    private readonly Dictionary<string, ColumnInfo> _columns = [];

    protected Statistics(string name, ITable table) : base(name)
    {
        Table = table;
        // Set only here and never changed, since the property has no setter.
        IsFullScan = true;
    }

    #region Property

    /// <inheritdoc/>
    public override IDriver Driver => Table.Driver;

    /// <inheritdoc/>
    public ITable Table { get; }

    /// <inheritdoc/>
    protected bool IsFullScan { get; }


    #endregion

    #region Public method
    /// <inheritdoc/>
    public void AddColumn(IColumn column)
    {
        AddColumn(new ColumnInfo(column));
    }

    /// <inheritdoc/>
    public void AddColumn(ColumnInfo column)
    {
        var name = column.ToString();
        // TryAdd leaves an existing entry in place, so adding the same key twice keeps the first
        // column.
        _columns.TryAdd(name, column);
    }

    /// <inheritdoc/>
    public void AddColumns(IEnumerable<IColumn> columns)
    {
        ArgumentNullException.ThrowIfNull(columns, nameof(columns));

        var cols = columns as IList<IColumn> ?? columns.ToList();
        // An empty sequence is rejected with the same ArgumentNullException as null. A non-list
        // input is copied to a list once, so it is not enumerated twice.
        if (!cols.Any())
        {
            throw new ArgumentNullException(nameof(columns));
        }

        foreach (var column in cols)
        {
            AddColumn(column);
        }
    }

    /// <inheritdoc/>
    public void RemoveColumn(string columnName)
    {
        _columns.Remove(columnName);
    }

    /// <inheritdoc/>
    public void RemoveColumn(IColumn column) => RemoveColumn(column.Name);

    #endregion                       
}
