/*
 * Contract for an object space that gives access to its driver, storage info, model manager,
 * schema, and core-object, access-control and subscription managers. It also offers a transaction
 * entry point, paired Begin and End calls for exclusive mode, an administration-session start, and
 * an update-from-commit step. It inherits concurrency-item, updatable-item and disposable
 * contracts, and ExternalData is a settable IDisposable slot.
 */
namespace Welletec.Polynom.Engine.Core.Entity.ObjectSpace
{
    using System;

    using Welletec.Polynom.Common.Subscriptions;
    using Welletec.Polynom.Engine.Concurrency.Interfaces;
    using Welletec.Polynom.Engine.Orm.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
    using Welletec.Polynom.Engine.Core.Interfaces;

    public interface IObjectSpace : IConcurrencyItem, IAbleToUpdateConcurrencyItem, IDisposable
    {
        bool IsFaulted { get; }
        IDisposable ExternalData { get; set; }
        StorageInfo StorageInfo { get; }
        IDriver Driver { get; }
        IRunTimeModelManager ModelManager { get; }
        Orm.Interfaces.ISchema Schema { get; }
        ICoreObjectManager CoreObjectManager { get; }
        IAccessControlManager AccessControlManager { get; }
        ISubscriptionsManager SubscriptionsManager { get; }
        IObjectSpaceTransaction BeginTransaction();
        void BeginExclusiveMode();
        void EndExclusiveMode();
        void BeginAdministrationSession();
        void UpdateFromCommit();
    }
}
