/*
 * Wraps a securable element to expose its place in the security tree and the access right it
 * grants for a given property source. The parent and child security objects are calculated members
 * that are built on first access. They are recomputed when their publishers change: the element's
 * child collection, or its ParentSecuritableElement member.
 * GetRightForPropertyByContractPropertySource walks a concept's super-concept chain, asking the
 * access control manager for a non-automatic right, and falls back to the element's own right.
 * GetRightByContractPropertySourceChangedEventPublishers returns the sources whose changes can
 * alter that answer. The class is itself a publisher and forwards its events to the subscriptions
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Subscriptions;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Customizing;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;

/// <summary>
/// Элемент безопасности.
/// </summary>
public class ElementSecurity : IElementSecurity
{
    private readonly IMembersFactory _membersFactory;
    private readonly ISecuritableElement _securitableElement;
    /// <summary>
    /// Held through a weak reference and passed by ref to EnsureCalculatedCollectionMember, which
    /// creates or reuses the collection member stored here.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IElementSecurity>>? _childrenElementSecuritiesMember;
    /// <summary>
    /// Created on the first read of ParentElementSecurity and kept for the object's lifetime.
    /// </summary>
    private ICalculatedMember<IElementSecurity>? _parentElementSecurity;

    /// <summary>
    /// Конструктор.
    /// </summary>
    /// <param name="securitableElement">Защищаемый объект.</param>
    /// <param name="registry">Регистратор.</param>
    /// <param name="accessControlManager">Менеджер управления доступом.</param>
    /// <param name="subscriptionsManager">Менеджер подписок.</param>
    public ElementSecurity(ISecuritableElement securitableElement, IPropertiesModelRegistry registry,
        IAccessControlManager accessControlManager, ISubscriptionsManager subscriptionsManager)

    {
        _securitableElement = securitableElement;
        // The same factory builds both the children collection member and the parent member.
        _membersFactory = registry.CommonModelRegistry.MembersFactory;

        SubscriptionsManager = subscriptionsManager;
        AccessControlManager = accessControlManager;
    }

    private IAccessControlManager AccessControlManager { get; }

    #region Members

    /// <summary>
    /// <inheritdoc cref="IElementSecurity.ChildrenElementSecurities"/>.
    /// </summary>
    public IModelCollection<IElementSecurity> ChildrenElementSecurities =>
        _membersFactory.EnsureCalculatedCollectionMember(ref _childrenElementSecuritiesMember, this,
            CalculateChildrenElementSecurities, GetPublishersForChildrenElementSecurities,
            nameof(ChildrenElementSecurities)).Collection;

    private IList<IPublisher> GetPublishersForChildrenElementSecurities()
    {
        // The child collection itself is the only publisher, so adding or removing a child element
        // recalculates ChildrenElementSecurities.
        return [_securitableElement.ChildSecuritableElements];
    }

    private IEnumerable<IElementSecurity> CalculateChildrenElementSecurities()
    {
        // Maps each child element to the security object it already owns, rather than creating new
        // ones.
        return _securitableElement.ChildSecuritableElements.Select(element => element.ElementSecurity);
    }

    #endregion Members

    /// <summary>
    /// <inheritdoc cref="IElementSecurity.Element"/>.
    /// </summary>
    public ISecuritableElement Element => _securitableElement;

    #region Members

    /// <summary>
    /// <inheritdoc cref="IElementSecurity.ParentElementSecurity"/>.
    /// </summary>
    public IElementSecurity ParentElementSecurity =>
        (_parentElementSecurity ??=
            _membersFactory.CreateCalculatedMember(this,
                CalculateParentElementSecurity, nameof(ParentElementSecurity),
                GetPublishersParentElementSecurity)).Value;

    private IElementSecurity CalculateParentElementSecurity()
    {
        // Recalculated whenever the proxy from GetPublishersParentElementSecurity reports that
        // ParentSecuritableElement changed.
        return Element.ParentSecuritableElement.ElementSecurity;
    }

    private IList<IPublisher> GetPublishersParentElementSecurity()
    {
        return [new MemberProxy(Element, nameof(Element.ParentSecuritableElement))];
    }
    #endregion

    /// <summary>
    /// <inheritdoc cref="IElementSecurity.GetRightForPropertyByContractPropertySource"/>.
    /// </summary>
    public Right GetRightForPropertyByContractPropertySource(IContractPropertySource? contractPropertySource)
    {
        // A dead element, or one without a security group, grants an all-false right, whatever the
        // source is.
        if (!Element.IsAlive || Element.GroupWithSecurity is null)
        {
            return new Right(false, false, false);
        }

        // Null or non-concept sources have no concept chain to search, so the element's own right
        // applies.
        if (contractPropertySource is not IConceptPropertySource conceptPropertySource)
        {
            return Element.Right;
        }

        IConcept? hostingConcept = null;
        // If the element's realization of the contract does not own its property values, the
        // search starts from the concept that owns the source's contract instead of the source's
        // concept. A null realization fails the pattern, so the source's concept is used.
        if (((IPropertyOwner)Element).GetContractRealization(conceptPropertySource.Contract) is { OwnPropertyValues: false })
        {
            hostingConcept = (IConcept)conceptPropertySource.PropertySource.OwnerContract;
        }

        // Walks up the hierarchy. For concept C with super B and base A: if C's right is
        // automatic, B is asked, then A. The first non-automatic right wins.
        for (var concept = hostingConcept ?? conceptPropertySource.Concept;
             concept is not null;
             concept = concept.SuperConcept)
        {
            Right right = AccessControlManager.CalculateSourceLinkRight(concept.Id, Element.GroupWithSecurity.Data);
            if (!right.IsAuto)
            {
                return right;
            }
        }

        // Used when every concept in the chain returned an automatic right.
        return Element.Right;
    }

    /// <summary>
    /// <inheritdoc cref="IElementSecurity.GetRightByContractPropertySourceChangedEventPublishers"/>.
    /// </summary>
    public IReadOnlyCollection<IPublisher> GetRightByContractPropertySourceChangedEventPublishers(
        IContractPropertySource? contractPropertySource)
    {
        // These two publishers are always listed, since liveness and write access feed the result
        // even when no group is set.
        var publishers = new List<IPublisher>
        {
            new MemberProxy(Element, nameof(Element.IsAlive)),
            new MemberProxy(Element, nameof(Element.WriteAccess))
        };
        if (Element.GroupWithSecurity is null)
        {
            // Without a group the method above never reaches the concept lookup, so no further
            // sources matter.
            return publishers;
        }

        // Rights are calculated against the group data, so any change to it must re-trigger the
        // query.
        publishers.Add(Element.GroupWithSecurity.Data);
        if (Element is IPropertyOwner propertyOwner)
        {
            // The realization list and a realization's OwnPropertyValues flag decide which concept
            // the search starts from. The flag is watched only when a source is given and its
            // realization exists.
            publishers.Add(propertyOwner.ContractRealization);
            if (contractPropertySource is not null
                && propertyOwner.GetContractRealization(contractPropertySource.Contract) is { } contractRealization)
            {
                publishers.Add(new MemberProxy(contractRealization, nameof(contractRealization.OwnPropertyValues)));
            }
        }

        return publishers;
    }

    #region IPublisher

    /// <inheritdoc cref="IPublisher.SubscriptionsManager"/>
    public ISubscriptionsManager? SubscriptionsManager { get; }

    /// <inheritdoc cref="IPublisher.CanEmit"/>
    public bool CanEmit
    {
        get => true;
        // Assignments are ignored; the getter above reports true in every case.
        set { }
    }

    /// <inheritdoc cref="IPublisher.Subscribers"/>
    public IEnumerable<ISubscriber>? Subscribers { get; set; }

    /// <inheritdoc cref="IPublisher.EmitEvent(Event)"/>
    public void EmitEvent(Event anEvent)
    {
        SubscriptionsManager?.EmitEvent(this, anEvent);
        if (anEvent is StateChangedEvent { NewState: ObjectState.Deleted })
        {
            // After the deletion event is forwarded, every subscriber is detached from this
            // object.
            this.UnSubscribeAllSubscribers();
        }
    }

    #endregion IPublisher
}
