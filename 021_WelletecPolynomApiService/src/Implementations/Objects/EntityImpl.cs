/*
 * Root of the API object implementations: it ties an identifier and its metadata to the object
 * manager, registering itself on construction and unregistering on Release, and supplies
 * do-nothing defaults (transient, valid, no operations, no member collections) that subclasses
 * override and chain through.
 */
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Enums;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity.ObjectSpace;
using Welletec.Polynom.Engine.Core.Interfaces;
using ObjectState = Welletec.Polynom.Api.Enums.ObjectState;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal abstract class EntityImpl : IEntityImpl
{
    private readonly ObjectManager _objectManager;
    /// <summary>
    /// Object metadata; ModelObjectImpl reads its attribute names to decide which recalculation
    /// requests to accept.
    /// </summary>
    public ApiObjectMeta ObjectMeta;

    public ApiObjectIdentifier Identifier { get; }

    public ObjectManager ObjectManager => _objectManager;

    public ICoreObjectManager CoreObjectManager => _objectManager.CoreObjectManager;

    public IObjectSpace? ObjectSpace => _objectManager.ObjectSpace;

    public bool IsStatic { get; set; }

    public bool Subscribed { get; protected set; }

    protected EntityImpl(ObjectManager objectManager, ApiObjectMeta objectMeta, ApiObjectIdentifier identifier)
    {
        _objectManager = objectManager;
        ObjectMeta = objectMeta;
        Identifier = identifier;
        // Registration runs inside the base constructor, before any subclass constructor body, so
        // the manager already holds the object while its derived fields are still unset.
        _objectManager.AddObjectImpl(this);
    }

    public virtual void Subscribe()
    {
        Subscribed = true;
    }

    public virtual void Unsubscribe()
    {
        Subscribed = false;
    }

    public virtual void Detach()
    {}

    public void Release()
    {
        // Only removes the object from the manager; neither Detach nor OnRelease is called here.
        _objectManager.RemoveObjectImpl(this);
    }

    public virtual bool IsTransient()
    {
        return true;
    }

    public virtual bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        return false;
    }

    /// <summary>
    /// False means the index was not handled, so an override calls this base first and then tries
    /// its own operations.
    /// </summary>
    public virtual bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        return false;
    }

    public virtual bool ExecuteOperationManualRealization(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        return false;
    }
    
    public virtual bool IsValidObject()
    {
        return true;
    }

    public virtual ObjectState GetState()
    {
        return ObjectState.Transient;
    }

    public virtual ObjectState GetState(Engine.Common.Interfaces.ObjectState state)
    {
        return ObjectState.Transient;
    }
    
    public virtual void OnRelease()
    {
    }

    protected virtual void OnEventProcessing(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event anEvent)
    {
    }

    public override string ToString()
    {
        // Concrete type name then the identifier, for example "DataObjectImpl: " followed by the
        // identifier's text.
        return $"{GetType().Name}: {Identifier}";
    }
}
