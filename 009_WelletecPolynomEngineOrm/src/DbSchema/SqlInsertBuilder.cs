/*
 * Builds a parameterised INSERT statement that names every column of one table and binds each
 * column to a parameter of the same name. The column list and the value list are assembled side by
 * side, so their positions always match.
 */
using System;
using System.Text;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal class SqlInsertBuilder : SqlCommandBuilder, ISqlInsertBuilder
{
    #region Constructors

    public SqlInsertBuilder(IDriver driver, ITable table)
        : base(driver)
    {
        Table = table ?? throw new ArgumentNullException(nameof(table));
    }

    #endregion

    #region Public Properties

    public ITable Table { get; }

    #endregion

    #region Public Methods

    /// <summary>
    /// For columns Id and Name the text is INSERT INTO, the table's FullName, the quoted Id and
    /// Name in parentheses, then VALUES and the two parameter names in the same order. The first
    /// result is kept in Command and returned unchanged while Command is non-null.
    /// </summary>
    public override string ToCommandText()
    {
        if (Command != null) return Command;

        StringBuilder commandText = new StringBuilder();
        commandText.Append("INSERT INTO ");
        commandText.Append(Table.FullName).Append(" ");

        StringBuilder left = new StringBuilder();
        left.Append(Dialect.OpenParen);

        StringBuilder right = new StringBuilder();
        right.Append(" VALUES ").Append(Dialect.OpenParen);

        bool hasPrev = false;
        foreach (IColumn col in Table.Columns)
        {
            if (hasPrev)
            {
                left.Append(Dialect.CommaSpace);
                right.Append(Dialect.CommaSpace);
            }
            else
                hasPrev = true;

            left.Append(Dialect.Quote(col.Name));
            right.Append(Dialect.FormatNameForParameter(col.Name));
        }

        left.Append(Dialect.ClosedParen);
        right.Append(Dialect.ClosedParen);

        commandText.Append(left).Append(right);
        return Command = commandText.ToString();
    }

    #endregion
}
