/*
 * A transaction scope that adds Complete to the members of the read-only scope.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public interface ITransactionScope : IReadonlyTransactionScope
	{
		void Complete();
	}
}
