/*
 * Builds an UPDATE statement for one table: a SET list of the chosen columns, followed by the text
 * of the From and Where builders. Each column is set either to its own value plus a fixed
 * increment or to a parameter named after the column. The result is cached in Command, so columns
 * and increments must be set before the first render.
 */
using System.Text;

using Welletec.Polynom.Engine.Orm.Enums;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

/// <summary>
/// Построитель команды обновления инструкций языка SQL используемый для описания семейства диалектов SQL.
/// </summary>
internal abstract class SqlUpdateBuilder : SqlCommandBuilder, ISqlUpdateBuilder
{

    private ITable _table;
    private readonly List<IColumn> _columns = [];
    /// <summary>
    /// Maps a column to the amount added to it; AddIncrement uses Dictionary.Add, so registering
    /// the same column twice throws.
    /// </summary>
    private readonly Dictionary<IColumn, int> _incrementColums = [];

    protected SqlUpdateBuilder(IDriver driver) : base(driver)
    {
    }

    #region Property

    public ITable Table
    {
        get => _table;
        set => _table = value ?? throw new ArgumentNullException(nameof(value));
    }

    public ISqlFromBuilder From { get; protected set; }

    public ISqlWhereBuilder Where { get; protected set; }
    #endregion


    #region Public method
    public void AddColumn(IColumn column)
    {
        var contains = _columns.Contains(column);
        if (!contains)
        {
            _columns.Add(column);
        }
    }

    public void AddColumns(IEnumerable<IColumn> columns)
    {
        if (columns == null)
        {
            throw new ArgumentNullException(nameof(columns));
        }

        foreach (var column in columns)
        {
            AddColumn(column);
        }
    }

    public void AddIncrement(IColumn column, int value)
    {
        _incrementColums.Add(column, value);
    }
    /// <summary>
    /// Преобразовывает команду в строку.
    /// </summary>
    /// <returns>Команда в виде строки.</returns>
    public override string ToCommandText()
    {
        // Checked before the cache, so with no table the result is empty and nothing is cached.
        if (this.Table == null)
        {
            return string.Empty;
        }

        if (Command != null)
        {
            return Command;
        }

        var sb = new StringBuilder(256);

        sb.Append("UPDATE ");
        sb.AppendLine(this.Table.FullName);

        sb.AppendLine(" SET ");
        var separator = false;
        // With no columns chosen, every table column is added to the list itself, and the list
        // stays filled for later calls.
        if (_columns.Count == 0)
        {
            _columns.AddRange(this.Table.Columns);
        }

        foreach (var column in _columns)
        {
            // The comma goes before each column but the first. Each entry ends with AppendLine, so
            // a second column b with increment 1 starts the next line as ",    b = b + 1".
            if (separator)
            {
                sb.Append(this.Dialect.Comma);
            }

            if (!separator)
            {
                separator = true;
            }

            sb.Append("    ").Append(column.FullName).Append(" = ");

            if (_incrementColums.TryGetValue(column, out var value))
            {
                sb.AppendLine($"{column.FullName} + {value}");
            }
            else
            {
                sb.AppendLine(this.Dialect.FormatNameForParameter(column.Name));
            }
        }

        // From and Where are used without a null check, so a derived class must assign them before
        // rendering.
        sb.Append(From.ToCommandText()).Append(' ');
        sb.Append(Where.ToCommandText());

        return Command = sb.ToString();
    }
    #endregion
}
