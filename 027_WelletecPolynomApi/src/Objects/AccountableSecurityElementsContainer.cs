/*
 * Exposes a container of security elements as an API object. The owner, the read-only flag and the
 * element collection are read through RequestData or EnsureManagedCollection, with a private field
 * passed by reference. Add, remove and the two can-checks are forwarded to ProxyClient.Execute
 * with a metadata key and the element. SetValue writes the owner and read-only fields by metadata
 * index.
 */
using System;

using Welletec.Polynom.Api.Collections;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Api.Metadata.Base;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Common;

using Meta = Welletec.Polynom.Api.Metadata.Meta.Meta;

namespace Welletec.Polynom.Api.Objects;

internal class AccountableSecurityElementsContainer : ApiObject, IAccountableSecurityElementsContainer
{
    public AccountableSecurityElementsContainer(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    public IAccountableSecurityElementsContainerOwner AccountableSecurityElementsContainerOwner
    {
        get => RequestData(Meta.AccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner,
            ref _accountableSecurityElementsContainerOwner);
    }

    public IApiReadOnlyCollection<ISecurityElement> SecurityElements
    {
        get => EnsureManagedCollection<ISecurityElement>(Meta.AccountableSecurityElementsContainer.SecurityElements,
            ref _securityElements);
    }

    public Boolean IsReadOnly
    {
        get => RequestData(Meta.AccountableSecurityElementsContainer.IsReadOnly, ref _isReadOnly);
    }

    /// <summary>
    /// Returns the Boolean from ProxyClient.Execute, with the container as the target and the
    /// element as the only argument. The three methods below use the same shape.
    /// </summary>
    public Boolean AddSecurityElement(ISecurityElement securityElement) => ProxyClient.Execute<Boolean, IAccountableSecurityElementsContainer>(
            this, Meta.AccountableSecurityElementsContainer.AddSecurityElementBySecurityElement, securityElement);

    public Boolean RemoveSecurityElement(ISecurityElement securityElement) => ProxyClient.Execute<Boolean, IAccountableSecurityElementsContainer>(
            this, Meta.AccountableSecurityElementsContainer.RemoveSecurityElementBySecurityElement, securityElement);

    public Boolean CanAddSecurityElement(ISecurityElement securityElement) => ProxyClient.Execute<Boolean, IAccountableSecurityElementsContainer>(
            this, Meta.AccountableSecurityElementsContainer.CanAddSecurityElementBySecurityElement, securityElement);

    public Boolean CanRemoveSecurityElement(ISecurityElement securityElement) => ProxyClient.Execute<Boolean, IAccountableSecurityElementsContainer>(
            this, Meta.AccountableSecurityElementsContainer.CanRemoveSecurityElementBySecurityElement, securityElement);

    /// <summary>
    /// Handles one incoming value by metadata index. The base class gets the first chance, then
    /// each local field is tried, and false means no level recognised the index. The
    /// SecurityElements collection is not written here.
    /// </summary>
    protected override Boolean SetValue(Byte index, Object value)
    {
        if (base.SetValue(index, value))
        {
            return true;
        }
        if (Meta.AccountableSecurityElementsContainer.AccountableSecurityElementsContainerOwner.Match(index))
        {
            _accountableSecurityElementsContainerOwner = (IAccountableSecurityElementsContainerOwner)value;
            return true;
        }

        if (Meta.AccountableSecurityElementsContainer.IsReadOnly.Match(index))
        {
            // Unboxing to Boolean throws if value is null or is not a Boolean. The interface cast
            // above lets null through.
            _isReadOnly = (Boolean)value;
            return true;
        }

        return false;
    }

    private IAccountableSecurityElementsContainerOwner _accountableSecurityElementsContainerOwner;
    private ManagedApiCollection _securityElements;
    private Boolean _isReadOnly;
}
