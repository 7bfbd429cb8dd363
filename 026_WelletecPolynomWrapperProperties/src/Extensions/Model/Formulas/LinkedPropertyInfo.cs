/*
 * Ties a contract property to the element that its property source's link definition end links to
 * the property's owner. LinkableItem is a calculated member: a read asks the link definition end
 * for the linked element, and a write sets it, optionally checking link scopes. The value is
 * recalculated when any publisher returned by SubscribeLinkableItem emits. The object is also an
 * event source: it forwards its events to the subscriptions manager and drops its subscribers once
 * destroyed. Property must be assigned before LinkableItem, LinkDefinitionEnd or WriteAccess is
 * used.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using System.Collections.Generic;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;
public class LinkedPropertyInfo : ILinkedPropertyInfo
{
    private readonly bool _checkLinkScopes;
    private readonly IMembersFactory _membersFactory;
    public LinkedPropertyInfo(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, bool checkLinkScopes)
    {
        SubscriptionsManager = subscriptionsManager;
        // The generated id supplies both TypeId and ObjectId.
        var id = registry.CommonModelRegistry.ObjectIdGenerator.GenerateObjectId("LinkedPropertyInfo");
        TypeId = id.TypeId;
        ObjectId = id.Id;
        _checkLinkScopes = checkLinkScopes;
        _membersFactory = registry.CommonModelRegistry.MembersFactory;
    }
    /// <summary>
    /// Always transient, whatever the storage type of the property.
    /// </summary>
    public CoreObjectStorageType StorageType => CoreObjectStorageType.Transient;
    public IContractProperty Property { get; set; }
    public int ObjectId { get; }
    public short TypeId { get; }
    /// <summary>
    /// Follows Property down to its source's link definition end, so a null Property throws here.
    /// </summary>
    public ILinkDefinitionEnd LinkDefinitionEnd => Property.ContractPropertySource.PropertySource.LinkDefinitionEnd;
    private ICalculatedMember<ILinkable> _linkableItemMember;
    /// <summary>
    /// Created on first use through the weak model-object variant of calculated members.
    /// </summary>
    private ICalculatedMember<ILinkable> LinkableItemMember => _linkableItemMember ?? (_linkableItemMember = _membersFactory.CreateCalculatedMemberWeakModelObject(this, DeriveLinkableItem, SubscribeLinkableItem, "LinkableItem", ReverseDeriveLinkable));
    public ILinkable LinkableItem
    {
        get => LinkableItemMember.Value;
        set => LinkableItemMember.Value = value;
    }
    public bool WriteAccess => Property.WriteAccess;
    private ILinkable DeriveLinkableItem()
    {
        return LinkDefinitionEnd.GetLinkedPropertyElement(Property.Owner, Property.ContractPropertySource);
    }
    private bool ReverseDeriveLinkable(ILinkable element)
    {
        // The owner is cast with "as", while the property source is cast directly, so a source
        // that is not an IConceptPropertySource throws InvalidCastException. The write always
        // reports success.
        LinkDefinitionEnd.SetLinkedPropertyElement(Property.Owner as ILinkable, element, (IConceptPropertySource)Property.ContractPropertySource, _checkLinkScopes);
        return true;
    }
    /// <summary>
    /// Gathers every publisher the linked element depends on: the owner's implementation data, the
    /// role's OriginImpl member when a role exists, the owner's links, and both linked-instance
    /// lists of the role link when it exists. The owner must implement ILinkable for the links step
    /// to work.
    /// </summary>
    private IList<IPublisher> SubscribeLinkableItem()
    {
        var result = new List<IPublisher>();
        var owner = Property.Owner;
        var linkable = owner as ILinkable;
        var propertySource = Property.ContractPropertySource;
        result.Add(owner.PropertyImplementationData);
        var role = owner.GetRolePropertyQualifier(propertySource);
        // Линк/атрибут может быть пуст в случае, если текущая реализация расчётной роли некорректна. Например, удалена таб. часть с редактируемыми рёбрами.
        if (role != null)
        {
            // Watches the role's OriginImpl member through a proxy in hard subscription mode.
            result.Add(new MemberProxy(role, "OriginImpl", SubscriptionMode.Hard));
        }
        //subscribe for links__owner and corresponding role
        result.Add(linkable.LinksIncludingEmptyAndUnordered);
        var roleLink = linkable.GetRoleLinkDefEnd(LinkDefinitionEnd);
        // Может быть пустым, так как условие на видимость было снято для прототипа подключаемого свойства (проблема с инверсными ребрами!),
        // а потом повторно установлено для подключаемого свойства, и стало несоответствовать исходному прототипу.
        if (roleLink != null)
        {
            result.Add(roleLink.LinkedInstancesSrcLink);
            result.Add(roleLink.LinkedInstancesDstLink);
        }
        return result;
    }
    #region ISubscriber members
    public ISubscriptionsManager SubscriptionsManager { get; }
    /// <summary>
    /// Emitting is always allowed, and assignments to CanEmit are ignored.
    /// </summary>
    public bool CanEmit { get => true; set { } }
    public IEnumerable<ISubscriber> Subscribers { get; set; }
    /// <summary>
    /// When there is no subscriptions manager the event is not forwarded. After a psDestroyed state
    /// change, all subscribers are removed.
    /// </summary>
    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager?.EmitEvent(this, anEvent);
        if (anEvent is StateChangedEvent stateEvent && stateEvent.NewState == ObjectState.psDestroyed)
        {
            this.UnSubscribeAllSubscribers();
        }
    }
    #endregion
}
