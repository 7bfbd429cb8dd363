/*
 * Collects columns in the order they are added and renders them as an ORDER BY clause. Each
 * ColumnInfo is written by its FullName, separated by Dialect.CommaSpace.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal abstract class SqlOrderByBuilder : SqlCommandBuilder, ISqlOrderByBuilder
{
    private readonly List<ColumnInfo> _columns = new List<ColumnInfo>();

    protected SqlOrderByBuilder(IDriver driver)
        : base(driver)
    {
    }

    #region Public Methods

    public void AddColumn(IColumn column)
    {
        AddColumn(new ColumnInfo(column));
    }

    public void AddColumn(ColumnInfo column)
    {
        _columns.Add(column);
    }

    public void AddColumns(IEnumerable<IColumn> columns)
    {
        // A null sequence is rejected before any column is added.
        if (columns == null) throw new ArgumentNullException(nameof(columns));

        foreach (IColumn col in columns)
            AddColumn(col);
    }

    public bool Any()
    {
        return _columns.Count > 0;
    }

    public override string ToCommandText()
    {
        // With no columns the clause is empty, and that empty result is not cached, so columns
        // added later still appear. Once text has been built, the cached Command is returned even
        // if more columns are added.
        if (!Any()) return string.Empty;

        if (Command != null) return Command;

        StringBuilder commandText = new StringBuilder(256);
        commandText.Append("ORDER BY ");

        bool hasPrev = false;
        foreach (ColumnInfo column in _columns)
        {
            if (hasPrev)
                commandText.Append(Dialect.CommaSpace);
            else
                hasPrev = true;

            commandText.Append(column.FullName);
        }

        return Command = commandText.ToString();
    }

    #endregion
}
