/*
 * Builds a SELECT statement: selected columns, FROM, joins, WHERE and ORDER BY parts, plus
 * distinct, top, alias and for-update settings. Columns come from table columns, ColumnInfo items,
 * constant values with a DbType, or aggregate functions. CreateSuperSelect returns another select
 * builder.
 */
using System.Collections.Generic;
using System.Data;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlSelectBuilder : ISqlCommandBuilder
	{
		bool IsDistinct { get; set; }
		bool IsTop { get; }
		string Alias { get; set; }
		bool ForUpdate { get; set; }
		List<ColumnInfo> Columns { get; }

		ISqlFromBuilder From { get; }
		ISqlJoinBuilderCollection Joins { get; }
		ISqlWhereBuilder Where { get; }
		ISqlOrderByBuilder OrderBy { get; }

		/// <summary>
		/// Both look up a selected column by name; the Try form returns a bool and hands the match
		/// out through its out parameter.
		/// </summary>
		ColumnInfo GetColumnInfo(string name);
		bool TryGetColumnInfo(string name, out ColumnInfo columnInfo);

		/// <summary>
		/// Устанавливает to select first . When SetTop count = 0 is equal to DESCRIBE behavior; when 1 - equal to select first
		/// </summary>
		/// <param name="count">Count first records</param>
		void SetTop(int count);

		void AddColumn(IColumn column);
		void AddColumn(ColumnInfo column, string alias);
		void AddColumn(ColumnInfo column);
		void AddValueColumn(object value, string alias, DbType type);
		void AddColumns(IEnumerable<IColumn> columns);
		void RemoveColumn(string columnName);
		void RemoveColumn(IColumn column);
		void ClearColumns();

		/// <summary>
		/// With no argument, the aggregate added is Count.
		/// </summary>
		ISqlAggregateFunctionBuilder AddAggregateFunction(AggregateFunction function = AggregateFunction.Count);

		ISqlSelectBuilder CreateSuperSelect();
	}
}
