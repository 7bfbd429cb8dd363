/*
 * Repository transaction for an object space, identified by a short TypeId and an int Id, and
 * disposable.
 */
namespace Welletec.Polynom.Engine.Core.Entity.ObjectSpace
{
    using System;
    using Welletec.Polynom.Engine.Orm.Interfaces;

    public interface IObjectSpaceTransaction : IRepositoryTransaction, IDisposable
    {
        short TypeId { get; }
        int Id { get; }
    }
}
