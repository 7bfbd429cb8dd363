/*
 * Renders one JOIN clause and serves as a column source for the joined table under its alias.
 * SetTable must run first, because Columns, the ColumnInfo lookups and ToCommandText all read
 * JoinedTable. The ON conditions are collected in ConditionTree, which must already be assigned,
 * and each CreateSearchCondition call adds one more condition joined with AND.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Search;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Orm.DbSchema;

internal class SqlJoinBuilder : SqlCommandBuilder, ISqlJoinBuilder, IColumnSource
{
    #region Constructors

    public SqlJoinBuilder(IDriver driver)
        : base(driver)
    {
        // New joins are inner joins until Type is changed.
        Type = JoinType.Inner;
    }

    #endregion

    #region Public Properties

    public ITable JoinedTable { get; private set; }

    public ISqlSearchConditionTree ConditionTree { get; protected set; }

    public JoinType Type { get; set; }

    public string Alias { get; set; }

    public string FormatAlias => Dialect.Quote(Alias);

    #endregion

    #region IColumnSource Members

    public IColumnCollection Columns => JoinedTable.Columns;

    /// <summary>
    /// Pairs each column of the joined table with the current Alias rather than the table name.
    /// </summary>
    public IList<ColumnInfo> GetAllColumnInfo()
    {
        List<ColumnInfo> res = new List<ColumnInfo>();
        foreach (IColumn col in Columns)
            res.Add(new ColumnInfo(col, Alias));
        return res;
    }

    public ColumnInfo GetColumnInfo(string name)
    {
        return new ColumnInfo(JoinedTable.Columns[name], Alias);
    }

    #endregion

    #region Public Methods

    public void SetTable(ITable joinedTable)
    {
        JoinedTable = joinedTable;
        // Resets Alias to the table name, so any alias set earlier has to be set again after this
        // call.
        Alias = joinedTable.Name;
    }

    public ISqlSearchCondition CreateSearchCondition(string columnName, ComparisonMethod compMethod,
        ColumnInfo rightColumn)
    {
        return CreateSearchCondition(GetColumnInfo(columnName), compMethod, rightColumn);
    }

    public ISqlSearchCondition CreateSearchCondition(ColumnInfo leftColumn, ComparisonMethod compMethod,
        ColumnInfo rightColumn)
    {
        return ConditionTree.Add(LogicalOperator.And, leftColumn, compMethod, rightColumn);
    }

    public ISqlSearchCondition CreateSearchCondition(ColumnInfo leftColumn, ComparisonMethod comparisonMethod,
        string parametrName)
    {
        return ConditionTree.Add(LogicalOperator.And, leftColumn, comparisonMethod, parametrName);
    }

    public override string ToCommandText()
    {
        if (Command != null) return Command;

        StringBuilder commandText = new StringBuilder();
        // The output is the join type's description, JOIN, the table's FullName, the quoted alias,
        // ON and the rendered condition tree. It is built once and cached in Command.
        commandText.Append(Type.GetDescription()).Append(" JOIN ").Append(JoinedTable.FullName).Append(" ")
            .Append(FormatAlias).Append(" ON ");

        commandText.Append(ConditionTree.ToCommandText());
        return Command = commandText.ToString();
    }

    #endregion
}
