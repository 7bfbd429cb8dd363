/*
 * An INSERT statement builder bound to one target table.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlInsertBuilder : ISqlCommandBuilder
	{
		ITable Table { get; }
	}
}
