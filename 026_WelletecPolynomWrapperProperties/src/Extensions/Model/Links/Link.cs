/*
 * Wraps an ILinkData as a model object and as a property-owner scope whose members are the items
 * at the other end of the link. Collections of related objects are members built on first access
 * through the members factory. Calculated ones pair a derive method with a method listing the
 * publishers to watch. The other-end links are DstLink when the definition end is the source and
 * SrcLink otherwise, and linked items are resolved from them through the links package registry.
 * Set operations such as Intersect, Union and Contains on a single owner go to a scope behavior
 * built in the constructor. CalculateRight re-subscribes to the aggregate flag and the source
 * item's liveness so a later change resets the stored right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Calc;
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization.Security;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Common.Extensions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links
{
    /// <summary>
    /// Each link end is also a scope, so filters can use it to select the elements it connects;
    /// GetScopeItems and the collection overload of Contains work from the linked items directly
    /// instead of through the behavior.
    /// </summary>
    public class Link : ModelObject, ILink
    {
        /// <summary>
        /// Built once per link with this instance as its owner, and shared by every scope query
        /// that forwards to it.
        /// </summary>
        private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
        private readonly IPropertiesModelRegistry _registry;
        /// <summary>
        /// These weak-reference fields are only passed by ref to the members factory, which decides
        /// whether to create or reuse the member; no code in this class assigns them directly.
        /// </summary>
        private WeakReference<IStoredCollectionMember<ILink>> _dstLinkMember;
        private WeakReference<ICalculatedCollectionMember<ILinkable>> _linkedItemsMember;
        private WeakReference<ICalculatedCollectionMember<ILinkInstance>> _linkInstanceDataMember;
        private WeakReference<ICalculatedCollectionMember<ILinkable>> _allLinkedItemsMember;
        private WeakReference<IStoredCollectionMember<ILinkInstance>> _linkInstanceSrcDataMember;
        private WeakReference<IStoredCollectionMember<ILinkInstance>> _linkInstanceDstDataMember;
        private WeakReference<IStoredCollectionMember<ILink>> _srcLinkMember;
        /// <summary>
        /// Created on the first call to CalculateRight and reused afterwards, so each recalculation
        /// replaces its publishers instead of adding another handler.
        /// </summary>
        private MemberEventHandler _subscriber;

        public Link(ILinkData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, subscriptionsManager, registry)
        {
            _registry = registry;
            // The behavior receives this link, so its answers depend on this link's own scope
            // members.
            _propertyValueOwnersScopeBehavior =
                registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
        }

        private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

        public new ILinkData Data => (ILinkData)base.Data;
        IOwnerScopeData IOwnerScope.Data => Data;

        /// <summary>
        /// Filtered and name-sorted view of the other end's items; SubscribeLinkedItems supplies
        /// the publishers that must trigger a re-derive.
        /// </summary>
        public IModelCollection<ILinkable> LinkedItems => MembersFactory.EnsureCalculatedCollectionMember(
                ref _linkedItemsMember, this, DeriveLinkedItems, SubscribeLinkedItems, "LinkedItems").Collection;

        public IModelCollection<ILink> DstLink => MembersFactory.EnsureStoredCollectionMember(
                ref _dstLinkMember, Data.DstLink, this, "DstLink").Collection;

        /// <summary>
        /// Asks the data layer for the instance linking this link to obj, creating it if needed,
        /// then wraps it. A newly created instance with an empty Guid receives a fresh one, so an
        /// instance is not left without an id. A null obj is passed through as null data.
        /// </summary>
        public ILinkInstance EnsureRoleDstLink(ILink obj)
        {
            var res = _registry.LinksPackageRegistry.ModelObjectsFactory
                .CreateLinkInstance(Data.EnsureRoleDstLink(obj?.Data));
            if (res.Data.IsCreated)
                if (res.Data.Id == Guid.Empty)
                {
                    res.Data.Id = Guid.NewGuid();
                }
            return res;
        }

        /// <summary>
        /// Unlike EnsureRoleDstLink this never creates an instance and never assigns an id; it only
        /// wraps what the data layer returns.
        /// </summary>
        public ILinkInstance GetRoleDstLink(ILink obj)
        {
            return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkInstance(Data.GetRoleDstLink(obj?.Data));
        }

        /// <summary>
        /// Returns the data layer's result as is, so a false result simply propagates to the
        /// caller.
        /// </summary>
        public bool RemoveRoleDstLink(ILink obj)
        {
            return Data.RemoveRoleDstLink(obj?.Data);
        }

        /// <summary>
        /// The getter wraps Data.LinkDefEnd again on every read; assigning null clears the stored
        /// end.
        /// </summary>
        public ILinkDefinitionEnd LinkDefinitionEnd
        {
            get { return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkDefinitionEnd(Data.LinkDefEnd); }
            set { Data.LinkDefEnd = value?.Data; }
        }

        public ILinkable SourceLinkedItem
        {
            // Resolved through the standard references factory and cast to ILinkable, so the
            // factory must produce an ILinkable for this data.
            get { return (ILinkable)_registry.StandardReferencesPackageRegistry.ModelObjectsFactory.Create(Data.LinkedItem); }
            set { Data.LinkedItem = value?.Data; }
        }
        
        /// <summary>
        /// Unfiltered counterpart of LinkedItems: no liveness or visibility check and no sorting,
        /// re-derived when either stored link-instance collection publishes a change.
        /// </summary>
        public IModelCollection<ILinkable> AllLinkedItems => MembersFactory.EnsureCalculatedCollectionMember(
                ref _allLinkedItemsMember, this, DeriveAllLinkedItems, SubscribeAllLinkedItems, "AllLinkedItems")
            .Collection;

        /// <summary>
        /// Both directions of link instances merged into one calculated collection.
        /// </summary>
        public IModelCollection<ILinkInstance> LinkedInstances => MembersFactory.EnsureCalculatedCollectionMember(
                ref _linkInstanceDataMember, this, DeriveLinkInstances, SubscribeLinkInstances, "LinkedInstances")
            .Collection;

        public IModelCollection<ILinkInstance> LinkedInstancesSrcLink => MembersFactory.EnsureStoredCollectionMember(
            ref _linkInstanceSrcDataMember, Data.LinkInstanceData_SrcLink, this, "LinkedInstancesSrcLink").Collection;

        public IModelCollection<ILinkInstance> LinkedInstancesDstLink => MembersFactory.EnsureStoredCollectionMember(
            ref _linkInstanceDstDataMember, Data.LinkInstanceData_DstLink, this, "LinkedInstancesDstLink").Collection;

        public IModelCollection<ILink> SrcLink => MembersFactory.EnsureStoredCollectionMember(
                ref _srcLinkMember, Data.SrcLink, this, "SrcLink").Collection;

        /// <summary>
        /// Same rule as EnsureRoleDstLink for the source role: a newly created instance with an
        /// empty id gets a new Guid before it is returned.
        /// </summary>
        public ILinkInstance EnsureRoleSrcLink(ILink obj)
        {
            var res = _registry.LinksPackageRegistry.ModelObjectsFactory
                .CreateLinkInstance(Data.EnsureRoleSrcLink(obj?.Data));
            if (res.Data.IsCreated)
                if (res.Data.Id == Guid.Empty)
                {
                    res.Data.Id = Guid.NewGuid();
                }
            return res;
        }

        public ILinkInstance GetRoleSrcLink(ILink obj)
        {
            return _registry.LinksPackageRegistry.ModelObjectsFactory.CreateLinkInstance(Data.GetRoleSrcLink(obj?.Data));
        }

        public bool RemoveRoleSrcLink(ILink obj)
        {
            return Data.RemoveRoleSrcLink(obj?.Data);
        }

        /// <summary>
        /// Loads with DataObjectLoadType.Lazy, whereas PlainGetLinkedItems uses LoadLogicalSilent
        /// for the calculated collections.
        /// </summary>
        public IEnumerable<ILinkable> GetLinkedItemsReferences()
        {
            var otherLinks = GetOtherLinks();
            return _registry.LinksPackageRegistry.GetLinksLinkedItems(otherLinks, DataObjectLoadType.Lazy);
        }

        public ILinkInstance GetLinkInstance(IElement linkedElement)
        {
            return linkedElement.GetLinkInstance(this);
        }

        /// <summary>
        /// Constant scope traits: this scope reports no ordering, no extra data and fast membership
        /// tests.
        /// </summary>
        public bool IsOrdered => false;
        public bool HasExtraData => false;
        public bool FastContains => true;

        public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where TPropertyOwner : IPropertyOwner
        {
            // No count is computed here; -1 is returned for every owner type.
            return -1;
        }

        public IPropertyOwnerScope Intersect(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Intersect(inputScope);
        }

        public IPropertyOwnerScope Except(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Except(inputScope);
        }

        public IPropertyOwnerScope Union(IPropertyOwnerScope inputScope)
        {
            return _propertyValueOwnersScopeBehavior.Union(inputScope);
        }

        public IPropertyOwnerScope LinkedWith(IPropertyOwnerScope inputScope, LinkedWithOptions options)
        {
            return _propertyValueOwnersScopeBehavior.LinkedWith(inputScope, options);
        }

        /// <summary>
        /// A new empty list on each call, so callers may modify it without affecting this link.
        /// </summary>
        public IList<IContract> GetScopeContracts()
        {
            return new List<IContract>();
        }

        public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            {
                // Only interface or element owner types produce output; for any other T the
                // sequence is empty.
                var type = new PropertyOwnerType(typeof(T));
                var outScopeItems = new HashSet<IPropertyOwnerScopeItem>();
                if (type.IsInterface || type.IsElement)
                {
                    // Items whose linkable or element is dead or hidden by the main filter are
                    // dropped, and the Add inside Where keeps only the first of equal items, so
                    // duplicates from several other-end links appear once.
                    var scopeItems = type.FilterByType(
                        (from t in GetLinkedItemsReferences()
                                where t.IsAlive && t.LinkedElement.IsAlive
                                where _registry.MainObjectsFilter.ShouldBeShown(t.LinkedElement)
                                select new PropertyOwnerScopeItem(t.LinkedElement, _registry.CommonModelRegistry.ObjectIdGenerator)
                        ).Where(t => outScopeItems.Add(t))).ToList();
                    // At most one list is yielded, and none when nothing survives the filtering.
                    if (scopeItems.Count > 0)
                        yield return scopeItems;
                }
            }
        }

        public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(
            bool simplify, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
        }

        public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
            where T : class, IPropertyOwner
        {
            // Convenience overload with a fresh cache-information object, so nothing is shared
            // with other calls.
            return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
        }

        public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
        {
            return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
        }

        public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
            ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
            where T : class, IPropertyOwner
        {
            // Keyed by this link's Identifier, so within one cache the default identifiers are
            // computed once per link.
            return cache.GetOrCreate(Identifier,
                () => DynamicPropertyOwnerScope.GetDefaultOwnerIdentifiers<T>(this, scopeTemporaryCacheInformation));
        }

        /// <summary>
        /// Runs lazily as the result is enumerated; owners that are not elements are skipped, and
        /// membership is tested against the filtered LinkedItems, so hidden or dead items never
        /// match.
        /// </summary>
        public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            foreach (var scopeItem in scopeItems)
            {
                if (scopeItem.PropertyOwner is IElement element)
                    if (LinkedItems.Contains(element))
                        yield return scopeItem;
            }
        }

        public bool Contains(IPropertyOwner propertyOwner, ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        {
            return _propertyValueOwnersScopeBehavior.Contains(propertyOwner, scopeTemporaryCacheInformation);
        }

        public bool Contains(IPropertyOwner propertyOwner)
        {
            return Contains(propertyOwner, new ScopeTemporaryCacheInformation());
        }
        public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
        {
            return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
        }

        public void Traverse(int level)
        {
            _propertyValueOwnersScopeBehavior.Traverse(level);
        }

        public void Delete()
        {
            // Deletion is done entirely by the data object.
            Data.PrivateDelete();
        }

        /// <summary>
        /// Example: for an aggregate end, or when the source item or its element is missing, the
        /// result is Right(true, true, false); otherwise the source element's own right is
        /// returned.
        /// </summary>
        public Right? CalculateRight()
        {
            // Runs before any early return so that every evaluation watches the current end and
            // source item, and a change to either resets the cached right.
            ResubscribeForRightMustBeUpdated();

            if (LinkDefinitionEnd.Aggregate)
            {
                return new Right(true, true, false);
            }

            var sourceObject = SourceLinkedItem;
            if (sourceObject == null)
            {
                return new Right(true, true, false);
            }

            var element = sourceObject.LinkedElement;

            if (element == null)
            {
                return new Right(true, true, false);
            }

            return element.Right;
        }

        /// <summary>
        /// Throws if LinkDefinitionEnd or its Definition is null.
        /// </summary>
        public string Name => LinkDefinitionEnd.Definition.Name;

        private IEnumerable<ILinkable> DeriveLinkedItems()
        {
            // Items without an element get a null key, which the default string comparer places
            // before all names.
            return GetApplicableLinkedItems().OrderBy(t => t.LinkedElement?.Name);
        }


        private IEnumerable<ILinkable> DeriveAllLinkedItems()
        {
            return PlainGetLinkedItems();
        }

        private IList<IPublisher> SubscribeLinkedItems()
        {
            return GetApplicableLinkedItemsPublishers().ToList();
        }

        private IList<IPublisher> SubscribeAllLinkedItems()
        {
            // Only the stored link-instance collections are watched, matching the unfiltered
            // derive.
            return new List<IPublisher>() { LinkedInstancesSrcLink, LinkedInstancesDstLink };
        }

        /// <summary>
        /// Data-layer member names are mapped to this wrapper's property names so binding listeners
        /// see the wrapper-level names.
        /// </summary>
        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            
            switch (memberName)
            {
                case nameof(Data.LinkDefEnd):
                    OnPropertyChanged(nameof(LinkDefinitionEnd));
                    break;
                case nameof(Data.LinkedItem):
                    OnPropertyChanged(nameof(SourceLinkedItem));
                    break;
            }
        }

        private IEnumerable<ILinkable> PlainGetLinkedItems()
        {
            var otherLinks = GetOtherLinks();
            return _registry.LinksPackageRegistry.GetLinksLinkedItems(otherLinks, DataObjectLoadType.LoadLogicalSilent);
        }

        private IEnumerable<ILinkable> GetApplicableLinkedItems()
        {
            // A dead link yields nothing rather than reading its data.
            if (!IsAlive)
                yield break;

            var allItems = PlainGetLinkedItems();

            foreach (var linkedObject in allItems)
            {
                // Dead items and items hidden by the main filter are skipped.
                if (linkedObject.IsAlive)
                    if (_registry.MainObjectsFilter.ShouldBeShown(linkedObject.LinkedElement))
                        yield return linkedObject;
            }
        }

        /// <summary>
        /// Publishers, in order: the other-end links, then a name watch per applicable item, then
        /// the filter options, then the filtered-object publishers, then the liveness of every
        /// linked element. A change in any of them re-derives LinkedItems.
        /// </summary>
        private IEnumerable<IPublisher> GetApplicableLinkedItemsPublishers()
        {
            if (!IsAlive)
                yield break;

            yield return GetOtherLinks();

            foreach (var applicableLinkedItem in GetApplicableLinkedItems())
            {
                var linkedElement = applicableLinkedItem.LinkedElement;
                // Factory table rows are watched on their AbsoluteCode instead of the element's
                // Name.
                if (applicableLinkedItem is IElementFactoryTableRow)
                    yield return new MemberProxy(applicableLinkedItem, nameof(IElementFactoryTableRow.AbsoluteCode),  SubscriptionMode.Hard);
                else
                    yield return new MemberProxy(linkedElement, nameof(IAbleToHaveName.Name),  SubscriptionMode.Hard);
            }
            
            foreach (var filterOptionsPublisher in _registry.MainObjectsFilter.GetFilterOptionsPublishers())
            {
                yield return filterOptionsPublisher;
            }
            
            // Uses the unfiltered list so that currently hidden or dead elements are still watched
            // and can reappear; OfType drops null elements and anything that is not an
            // IModelObject.
            var items = PlainGetLinkedItems().Select(linkable => linkable.LinkedElement).OfType<IModelObject>().ToList();
            
            foreach (var filteredObjectsPublisher in _registry.MainObjectsFilter.GetFilteredObjectsPublishers(items))
            {
                yield return filteredObjectsPublisher;
            }
            
            foreach (var modelObject in items)
            {
                yield return new MemberProxy(modelObject, nameof(IAbleToDie.IsAlive),  SubscriptionMode.Hard);
            }
        }

        private IModelCollection<ILink> GetOtherLinks()
        {
            // Example: if this end is the source, the other ends are in DstLink; otherwise they
            // are in SrcLink.
            return LinkDefinitionEnd.IsSource ? DstLink : SrcLink;
        }

        private void ResubscribeForRightMustBeUpdated()
        {
            _subscriber ??= new MemberEventHandler(SubscriptionsManager, new SubscriptionInfo(SubscriptionPriority.High), OnRightMustBeUpdated);

            var publishers = new List<IPublisher>();

            // Each read of LinkDefinitionEnd builds a new wrapper, so the null check tests the
            // factory result.
            if (LinkDefinitionEnd != null)
            {
                publishers.Add(new MemberProxy(LinkDefinitionEnd, nameof(ILinkDefinitionEnd.Aggregate), SubscriptionMode.Hard));
            }

            if (SourceLinkedItem != null)
            {
                publishers.Add(new MemberProxy(SourceLinkedItem, nameof(IModelObject.IsAlive), SubscriptionMode.Hard));
            }

            // Replaces the previous publisher set, so an end or source item that has been swapped
            // stops triggering updates.
            _subscriber.SetPublishers(publishers, SubscriptionMode.Hard);
        }

        private void OnRightMustBeUpdated(IPublisher publisher, ISubscriber subscriber, SubscriptionInfo info, Event @event)
        {
            // The old value is read before the reset so the change event can report both values.
            var oldValue = Data.Right;
            Data.ResetRight();

            var newValue = Data.Right;
            Data.NotifyRightChangedEvent(oldValue, newValue);
        }

        private IList<IPublisher> SubscribeLinkInstances()
        {
            return new List<IPublisher>() { Data.LinkInstanceData_SrcLink, Data.LinkInstanceData_DstLink };
        }

        private IEnumerable<ILinkInstance> DeriveLinkInstances()
        {
            // Union removes entries present in both directions before each one is mapped to its
            // model member.
            return Data.LinkInstanceData_SrcLink
                .Union(Data.LinkInstanceData_DstLink)
                .Select(t => _registry.LinksPackageRegistry.GetLinkMember(t));
        }
    }
}
