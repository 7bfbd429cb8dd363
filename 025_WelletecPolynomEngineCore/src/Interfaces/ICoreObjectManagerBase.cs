/*
 * Minimal base that every object manager shares: an identifying Guid plus the runtime model
 * manager, the subscriptions manager and the access control manager.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using ISubscriptionsManager = Welletec.Polynom.Common.Subscriptions.ISubscriptionsManager;

namespace Welletec.Polynom.Engine.Core.Interfaces
{
  public interface ICoreObjectManagerBase
  {
    Guid Id { get; }

    IRunTimeModelManager ModelManager { get; }

    ISubscriptionsManager SubscriptionsManager { get; }

    IAccessControlManager AccessControlManager { get; }
  }
}
