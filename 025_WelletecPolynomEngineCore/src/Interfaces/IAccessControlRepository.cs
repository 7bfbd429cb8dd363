/*
 * Repository contract extended with a subscriptions manager and disposal, used for access-control
 * storage.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System;

    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Orm.Interfaces;

    public interface IAccessControlRepository : IRepository, IDisposable
    {
        ISubscriptionsManager SubscriptionsManager { get; }
    }
}
