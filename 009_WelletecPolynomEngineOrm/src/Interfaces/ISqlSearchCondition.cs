/*
 * One comparison in a WHERE or ON clause: a left column and a comparison method, with a parameter
 * name, a value or a subquery on the right, and a flag to ignore case.
 */
using Welletec.Polynom.Engine.Common.Search;

namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlSearchCondition : ISqlCommandBuilder
	{
		bool IgnoreCase { get; set; }
		ComparisonMethod ComparisonMethod { get; }
		ColumnInfo LeftColumnInfo { get; }
		string ParameterName { get; }
		ISqlSelectBuilder SubQuery { get; }
		object Value { get; set; }

		ISqlSelectBuilder CreateSubQueryForWhereIn(ITable table, ColumnInfo column);
		void SetSubQuery(ISqlSelectBuilder subQuery);
	}
}
