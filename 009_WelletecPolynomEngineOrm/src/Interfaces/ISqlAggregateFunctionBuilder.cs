/*
 * An aggregate function term in a select, with the column it reads and an output alias.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ISqlAggregateFunctionBuilder : ISqlCommandBuilder
	{
		string Alias { get; set; }
		IColumn Column { get; set; }
	}
}
