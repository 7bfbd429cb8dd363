/*
 * The WHERE part of a statement, held as a search condition tree, with an Any query.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlWhereBuilder : ISqlCommandBuilder
	{
		ISqlSearchConditionTree ConditionTree { get; }
		bool Any();
	}
}
