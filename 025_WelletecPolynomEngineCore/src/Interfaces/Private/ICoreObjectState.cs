/*
 * State of a core object: read-only flags for validity, loading, disconnecting and storage kind.
 * Calls move the object to creating, created, transient, permanent or any given ObjectState, and
 * SetCreating and SetCreated return a bool.
 */
using Welletec.Polynom.Engine.Common.Interfaces;

namespace Welletec.Polynom.Engine.Core.Interfaces.Private
{
  public interface ICoreObjectState : IStateOwnership
  {
    bool IsValid { get; }

    bool IsLoading { get; }

    bool IsLoaded { get; }

    bool IsDisconnecting { get; }

    bool IsPersistent { get; }

    bool IsTransient { get; }

    bool IsPermanent { get; }

    bool SetCreating();

    bool SetCreated();

    void MakeTransient();

    void SetPermanent();

    void SetObjectState(ObjectState state);
  }
}
