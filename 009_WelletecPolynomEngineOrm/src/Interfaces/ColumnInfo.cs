using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces;

/// <summary>
/// One column as a command uses it: a table column (under the table's name or a join alias) or a
/// constant value, with the name it is selected as. FullName is its text in conditions; ToString is
/// its text in a select list.
/// </summary>
public class ColumnInfo
{
    /// <summary> No column: the right side of a condition that compares with a parameter or subquery. </summary>
    public static readonly ColumnInfo Empty = new();

    private ColumnInfo()
    {
    }

    public ColumnInfo(IColumn column)
    {
        Column = column ?? throw new ArgumentNullException(nameof(column));
        Name = column.Name;
        Alias = column.Name;
        Type = column.Type;
        FullName = column.Table.FullName + "." + column.FormatName;
    }

    /// <summary> A column of a table joined (or selected) under the alias tableAlias. </summary>
    public ColumnInfo(IColumn column, string tableAlias)
        : this(column)
    {
        if (!string.IsNullOrEmpty(tableAlias))
            FullName = column.Dialect.Quote(tableAlias) + "." + column.FormatName;
    }

    /// <summary> The same column selected under another name. </summary>
    public ColumnInfo(ColumnInfo column, string alias)
    {
        ArgumentNullException.ThrowIfNull(column);
        Column = column.Column;
        Name = column.Name;
        Type = column.Type;
        FullName = column.FullName;
        _dialect = column._dialect;
        Alias = alias;
    }

    /// <summary> A constant selected under the name alias. </summary>
    public ColumnInfo(IDialect dialect, object value, string alias, DbType type)
    {
        _dialect = dialect;
        Name = alias;
        Alias = alias;
        Type = type;
        FullName = value switch
        {
            null => "NULL",
            string text => "'" + text.Replace("'", "''") + "'",
            bool flag => flag ? "1" : "0",
            IFormattable formattable => formattable.ToString(null, System.Globalization.CultureInfo.InvariantCulture),
            _ => value.ToString()
        };
    }

    private readonly IDialect _dialect;

    /// <summary> The table column, or null for a constant. </summary>
    public IColumn Column { get; }

    public string Name { get; }

    public string Alias { get; }

    public DbType Type { get; }

    public string FullName { get; }

    public bool IsEmpty => FullName == null;

    public override string ToString()
    {
        if (IsEmpty)
            return string.Empty;
        var dialect = Column?.Dialect ?? _dialect;
        return FullName + " AS " + (dialect != null ? dialect.Quote(Alias) : Alias);
    }
}
