using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
    /// <summary>
    /// The access-control part of an object space transaction.
    /// </summary>
    public interface IAccessControlTransaction : IRepositoryTransaction
    {
    }
}
