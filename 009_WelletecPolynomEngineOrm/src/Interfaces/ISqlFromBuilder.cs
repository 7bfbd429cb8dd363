/*
 * The FROM part of a statement; its source is a table or view, or a subquery set through
 * SetSubQuery.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlFromBuilder : ISqlCommandBuilder
	{
		IColumnOwnership Table { get; }
		void AddTable(IColumnOwnership table);
		void SetSubQuery(ISqlSelectBuilder subQuery);
	}
}
