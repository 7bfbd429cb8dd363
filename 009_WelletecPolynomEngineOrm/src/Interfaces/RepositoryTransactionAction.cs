/*
 * Names the action kinds used with repository transactions, None included.
 */
namespace Welletec.Polynom.Engine.Orm.Interfaces
{
	public enum RepositoryTransactionAction
	{
		Creating, Addition, Deleting, Removing, Change, Disconnecting, None
	}
}
