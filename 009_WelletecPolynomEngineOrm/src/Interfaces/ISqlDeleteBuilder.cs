/*
 * A DELETE statement builder made of a FROM part and a WHERE part.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlDeleteBuilder : ISqlCommandBuilder
	{
		ISqlFromBuilder From { get; }
		ISqlWhereBuilder Where { get; }
	}
}
