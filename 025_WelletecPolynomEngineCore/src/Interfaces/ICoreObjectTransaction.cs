/*
 * Extends the repository transaction with a start time and a PostCheckConflict call that returns a
 * bool.
 */
using IRepositoryTransaction = Welletec.Polynom.Engine.Orm.Interfaces.IRepositoryTransaction;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectTransaction : IRepositoryTransaction
  {
    DateTime StartTime { get; }

    bool PostCheckConflict();
  }
}
