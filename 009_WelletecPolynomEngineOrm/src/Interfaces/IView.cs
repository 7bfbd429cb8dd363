/*
 * Describes a view whose definition is set either from a select builder or from raw SQL text.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface IView : IColumnOwnership, IColumnSource
		, IRelationalElement
	{
		void SetSelectStatement(ISqlSelectBuilder statement);
		void SetSelectSql(string sql);
		ISqlSelectBuilder CreateSelectCommand();
	}
}
