/*
 * Maps API requests on an accountable security elements container onto the wrapped full MDM
 * object. Each entry point first lets the base ModelObjectImpl handle the member index. Only after
 * that does it match the index against this type's metadata, and it returns false when nothing
 * matches. The four operations each take one security element parameter, which may be null, and
 * hand back the container's answer. Property changes on the wrapped object are forwarded as API
 * property events.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Service.Implementations.Collections;
using Welletec.Polynom.Api.Service.Implementations.Interfaces;
using Welletec.Polynom.Api.Service.Implementations.Operations;
using Welletec.Polynom.Api.Service.Internal;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Wrapper.FullMdm.Interfaces;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal class AccountableSecurityElementsContainerImpl : ModelObjectImpl, IAccountableSecurityElementsContainerImpl
{
    /// <summary>
    /// The base receives the wrapped object together with this type's metadata, and the same object
    /// is kept here under its own type for the members below.
    /// </summary>
    internal AccountableSecurityElementsContainerImpl(ObjectManager objectManager, IAccountableSecurityElementsContainer fullMdmAccountableSecurityElementsContainer)
        : base(objectManager, Meta.AccountableSecurityElementsContainer, fullMdmAccountableSecurityElementsContainer,
            true)
    {
        AccountableSecurityElementsContainer = fullMdmAccountableSecurityElementsContainer;
    }

    public IAccountableSecurityElementsContainer AccountableSecurityElementsContainer { get; }

    /// <summary>
    /// Returns true once an index has been matched and its result handed to operationImpl. False
    /// means neither the base nor this class recognises the index.
    /// </summary>
    public override bool ExecuteOperation(SyncOverAsyncOperationImpl operationImpl, byte index)
    {
        if (base.ExecuteOperation(operationImpl, index))
        {
            return true;
        }

        if (Meta.AccountableSecurityElementsContainer.AddSecurityElementBySecurityElement.Match(index))
        {
            // A missing parameter stays null and reaches the container as null. A parameter that
            // is present goes through EnsureValidOrNull before its SecurityElement is used.
            var securityElementImpl = operationImpl.GetParamImpl<ISecurityElementImpl>(0);
            securityElementImpl?.EnsureValidOrNull("securityElement");
            return operationImpl.ReturnResult(AccountableSecurityElementsContainer.AddSecurityElement(securityElementImpl?.SecurityElement));
        }

        if (Meta.AccountableSecurityElementsContainer.RemoveSecurityElementBySecurityElement.Match(index))
        {
            var securityElementImpl = operationImpl.GetParamImpl<ISecurityElementImpl>(0);
            securityElementImpl?.EnsureValidOrNull("securityElement");
            return operationImpl.ReturnResult(AccountableSecurityElementsContainer.RemoveSecurityElement(securityElementImpl?.SecurityElement));
        }

        // The two Can operations use the same parameter handling as Add and Remove, and return the
        // container's CanAddSecurityElement or CanRemoveSecurityElement result.
        if (Meta.AccountableSecurityElementsContainer.CanAddSecurityElementBySecurityElement.Match(index))
        {
            var securityElementImpl = operationImpl.GetParamImpl<ISecurityElementImpl>(0);
            securityElementImpl?.EnsureValidOrNull("securityElement");
            return operationImpl.ReturnResult(AccountableSecurityElementsContainer.CanAddSecurityElement(securityElementImpl?.SecurityElement));
        }

        if (Meta.AccountableSecurityElementsContainer.CanRemoveSecurityElementBySecurityElement.Match(index))
        {
            var securityElementImpl = operationImpl.GetParamImpl<ISecurityElementImpl>(0);
            securityElementImpl?.EnsureValidOrNull("securityElement");
            return operationImpl.ReturnResult(AccountableSecurityElementsContainer.CanRemoveSecurityElement(securityElementImpl?.SecurityElement));
        }

        return false;
    }

    /// <summary>
    /// Returns true when the index names a collection member and the new collection reports alive.
    /// </summary>
    public override bool GetMemberCollection(AsyncOperationImpl operationImpl, byte index, ApiObjectIdentifier collectionId)
    {
        if (base.GetMemberCollection(operationImpl, index, collectionId))
        {
            return true;
        }

        if (Meta.AccountableSecurityElementsContainer.SecurityElements.Match(index))
        {
            // A new CollectionImpl over SecurityElements is built on every request, owned by this
            // object and resolved through PropertiesModelRegistry. Its IsAlive result becomes the
            // success flag.
            return new CollectionImpl(ObjectManager, ObjectManager.PropertiesModelRegistry, this, AccountableSecurityElementsContainer.SecurityElements, collectionId).IsAlive();
        }

        return false;
    }

    /// <summary>
    /// value is always assigned by the base call. The matches below overwrite it only for this
    /// type's members.
    /// </summary>
    protected override bool GetValue(byte index, out object value)
    {
        if (base.GetValue(index, out value))
        {
            return true;
        }

        if (Meta.AccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner.Match(index))
        {
            // The owner is returned as API object data from ObjectManager rather than as the raw
            // wrapped object.
            value = ObjectManager.GetApiObjectData(AccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner);
            return true;
        }

        if (Meta.AccountableSecurityElementsContainer.IsReadOnly.Match(index))
        {
            value = AccountableSecurityElementsContainer.IsReadOnly;
            return true;
        }

        return false;
    }

    /// <summary>
    /// This type adds no writable members, so only indexes the base handles can be set, and every
    /// other index returns false.
    /// </summary>
    protected override bool SetValue(byte index, object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The base handling runs first. After that, only the two named properties raise an API
    /// property event, and other names are ignored here.
    /// </summary>
    protected override void ProcessPropertyChangedEvent(IPublisher publisher, string propertyName)
    {
        base.ProcessPropertyChangedEvent(publisher, propertyName);

        switch (propertyName)
        {
            case nameof(IAccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner):
                EnqueuePropertyEvent(Meta.AccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner);
                break;
            case nameof(IAccountableSecurityElementsContainer.IsReadOnly):
                EnqueuePropertyEvent(Meta.AccountableSecurityElementsContainer.IsReadOnly);
                break;
        }
    }
}
