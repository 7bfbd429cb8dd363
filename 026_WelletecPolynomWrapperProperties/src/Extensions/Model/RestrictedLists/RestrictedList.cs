/*
 * Wraps a restricted-list data record as a model object and also lets it act as a property-owner
 * scope. It exposes the record's name, code, RTF description, default value and mandatory flag,
 * and raises wrapper property-changed notifications when the matching data members change.
 * Per-role items are derived lazily from the security roles: a role-less item first, then one per
 * role ordered by name. They are recalculated when the role collection or any role publishes.
 * Owners are added or removed only when the owner reports the list available to the current user.
 * Most scope operations go to a behavior object built for this instance in the constructor, while
 * scope items and owner identifiers are built here from the stored owners and a registry query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Entity.Search;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;

public sealed class RestrictedList :
    ModelObject,
    IRestrictedList
{
    private readonly IPropertiesModelRegistry _registry;
    private readonly IPropertyValueOwnersScopeBehavior _propertyValueOwnersScopeBehavior;
    private readonly IRtfTools _rtfTools;
    /// <summary>
    /// Passed by ref to the members factory so it can store the calculated member it creates or
    /// reuses for RestrictedListRoleItems.
    /// </summary>
    private WeakReference<ICalculatedCollectionMember<IRestrictedListRoleItem>> _restrictedListRoleItemsMember;
    private WeakReference<IStoredCollectionMember<IGroupPropertyOwner>> _ownersMember;
    /// <summary>
    /// Null until the first CalculateRight call; once set, it shows that the subscription to the
    /// definitions-security data already exists, so it is not repeated.
    /// </summary>
    private ModelObjectRightChangedEventProvider _rightChangedEventProvider;

    private IMembersFactory MembersFactory => _registry.CommonModelRegistry.MembersFactory;

    public RestrictedList(
        IRestrictedListData data,
        ISubscriptionsManager subscriptionsManager,
        IPropertiesModelRegistry registry,
        IRtfTools rtfTools)
        : base(data, subscriptionsManager, registry)
    {
        _registry = registry;
        _rtfTools = rtfTools;
        // The behavior is bound to this instance, so the delegated scope methods below (Intersect,
        // Union, Contains, GetEnumerable and others) act on this list.
        _propertyValueOwnersScopeBehavior =
            _registry.ScopesPackageRegistry.ModelObjectsFactory.CreatePropertyValueOwnersScopeBehavior(this);
    }

    public void Delete()
    {
        Data.PrivateDelete();
    }

    public string Name
    {
        get => Data.Name;
        set => Data.Name = value;
    }

    public string Code
    {
        get => Data.Code;
        set => Data.Code = value;
    }

    public string Description
    {
        get => Data.Description;
        // Incoming text is converted to RTF before it is stored, so the getter returns the
        // converted form rather than the exact string that was assigned.
        set => Data.Description = _rtfTools.ToRtf(value);
    }

    public bool DefaultValue
    {
        get => Data.DefaultValue;
        set => Data.DefaultValue = value;
    }

    public IEnumerable<ICodeableApiObject> Siblings => _registry.RestrictedListPackageRegistry.AllRestrictedLists;

    public new IRestrictedListData Data => (IRestrictedListData)base.Data;

    /// <summary>
    /// Finds this role's item among the derived role items and sets its value to the list's
    /// DefaultValue, so a new role starts with the list's default setting.
    /// </summary>
    public void CreatedNewRole(IRole role)
    {
        GetRestrictedRoleItemByRole(role).Value = DefaultValue;
    }

    private IRestrictedListRoleItem GetRestrictedRoleItemByRole(IRole role)
    {
        // Uses static Equals, so a null role matches the first derived item, the one created
        // without a role.
        return RestrictedListRoleItems.FirstOrDefault(item => Equals(item.Role, role));
    }

    public bool IsMandatory
    {
        get => Data.IsMandatory;
        set => Data.IsMandatory = value;
    }

    public void AddOwner(IGroupPropertyOwner owner)
    {
        // When the owner reports the list unavailable to the current user, both adding and
        // removing are skipped silently, with no exception and no change.
        if (owner.IsRestrictedListAvailableForCurrentUser(this))
        {
            owner.Data.EnsureRoleRestrictedLists(Data);
        }
    }

    public void RemoveOwner(IGroupPropertyOwner owner)
    {
        if (owner.IsRestrictedListAvailableForCurrentUser(this))
        {
            owner.Data.RemoveRoleRestrictedLists(Data);
        }
    }


    /// <summary>
    /// The factory is handed the derive and subscribe callbacks below; the collection is built from
    /// the first and recalculated when a publisher from the second emits.
    /// </summary>
    public IModelCollection<IRestrictedListRoleItem> RestrictedListRoleItems =>
        MembersFactory.EnsureCalculatedCollectionMember(ref _restrictedListRoleItemsMember,
                this,
                DeriveRestrictedListRoleItems,
                SubscribeRestrictedListRoleItems)
            .Collection;

    /// <summary>
    /// Lazy iterator that creates new item objects on each enumeration. The role-less item always
    /// comes first, then roles sorted by Name; for example, roles named Editor and Admin yield [no
    /// role, Admin, Editor].
    /// </summary>
    private IEnumerable<IRestrictedListRoleItem> DeriveRestrictedListRoleItems()
    {
        IModelCollection<IRole> allRoles = _registry.SecurityModelRegistry.AllRoles;
        var itemWithoutRole = _registry.RestrictedListPackageRegistry.ModelObjectsFactory.CreateRestrictedListRoleItem(this, null);
        yield return itemWithoutRole;

        var orderedRoles = allRoles.OrderBy(role => role.Name);
        foreach (var role in orderedRoles)
        {
            yield return _registry.RestrictedListPackageRegistry.ModelObjectsFactory.CreateRestrictedListRoleItem(this, role);
        }
    }

    /// <summary>
    /// Returns the role collection itself plus every individual role, so both changes to the
    /// collection and changes published by any single role trigger recalculation of the role items.
    /// </summary>
    private IList<IPublisher> SubscribeRestrictedListRoleItems()
    {
        var result = new List<IPublisher>();
        var allRoles = _registry.SecurityModelRegistry.AllRoles;
        result.Add(allRoles);
        result.AddRange(allRoles);
        return result;
    }

    /// <summary>
    /// Unlike the role items, owners are a stored collection backed by the data's
    /// GroupPropertyOwners rather than derived.
    /// </summary>
    public IModelCollection<IGroupPropertyOwner> Owners =>
        MembersFactory.EnsureStoredCollectionMember(ref _ownersMember,
                Data.GroupPropertyOwners,
                this)
            .Collection;

    /// <summary>
    /// Translates data member names into this wrapper's property names; names not listed here are
    /// handled only by the base class.
    /// </summary>
    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        switch (memberName)
        {
            case nameof(Data.Name):
                OnPropertyChanged(nameof(Name));
                break;
            case nameof(Data.Description):
                OnPropertyChanged(nameof(Description));
                break;
            case nameof(Data.Code):
                OnPropertyChanged(nameof(Code));
                break;
            case nameof(Data.IsMandatory):
                OnPropertyChanged(nameof(IsMandatory));
                break;
            case nameof(Data.DefaultValue):
                OnPropertyChanged(nameof(DefaultValue));
                break;
        }
    }

    IAwaiterOfRoleCreationEventData IAwaiterOfRoleCreationEvent.Data => Data;

    /// <summary>
    /// Every restricted list reads the same right from the registry's definitions security. The
    /// first call also creates the change provider and subscribes it to that data, and later calls
    /// only read the value.
    /// </summary>
    public Right? CalculateRight()
    {
        if (_rightChangedEventProvider != null)
        {
            return _registry.DefinitionsSecurity.Data.Right;
        }

        _rightChangedEventProvider = new ModelObjectRightChangedEventProvider(SubscriptionsManager, this);
        _rightChangedEventProvider.SubscribeFor(_registry.DefinitionsSecurity.Data);
        return _registry.DefinitionsSecurity.Data.Right;
    }

    public bool IsOrdered => false;

    public bool HasExtraData => false;

    public bool FastContains => false;

    /// <summary>
    /// The type parameter and cache information are not used; the count comes from the registry for
    /// this list.
    /// </summary>
    public int GetCount<TPropertyOwner>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where TPropertyOwner : IPropertyOwner
    {
        return _registry.RestrictedListPackageRegistry.GetCount(this);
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
    /// Restricted lists contribute no contracts to a scope, so an empty list is returned.
    /// </summary>
    public IList<IContract> GetScopeContracts()
    {
        return new List<IContract>();
    }

    /// <summary>
    /// Owners hidden by MainObjectsFilter are dropped, and each remaining owner is wrapped with a
    /// newly generated id. The result is a single batch, or no batch at all when no owner passes
    /// the filter.
    /// </summary>
    public IEnumerable<IList<IPropertyOwnerScopeItem>> GetScopeItems<T>(
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        var scopeItems = new List<IPropertyOwnerScopeItem>(Owners.Where(owner => _registry.MainObjectsFilter.ShouldBeShown(owner))
            .Select(
                owner =>
                    (IPropertyOwnerScopeItem)new PropertyOwnerScopeItem(owner, _registry.CommonModelRegistry.ObjectIdGenerator)));
        if (scopeItems.Count > 0)
        {
            yield return scopeItems;
        }
    }

    public IEnumerable<T> GetEnumerable<T>(ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetEnumerable<T>(scopeTemporaryCacheInformation);
    }

    /// <summary>
    /// This overload and the other cache-less overloads below create a fresh
    /// ScopeTemporaryCacheInformation on each call, so nothing is shared between calls.
    /// </summary>
    public IEnumerable<T> GetEnumerable<T>() where T : class, IPropertyOwner
    {
        return GetEnumerable<T>(new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
        where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyOwnerScopeItems<T>(simplify, scopeTemporaryCacheInformation);
    }

    public IEnumerable<IPropertyOwnerScopeItem> GetPropertyOwnerScopeItems<T>(bool simplify = false)
        where T : class, IPropertyOwner
    {
        return GetPropertyOwnerScopeItems<T>(simplify, new ScopeTemporaryCacheInformation());
    }

    public IEnumerable<T> GetPropertyValueOwnersByScopeItems<T>(
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        return _propertyValueOwnersScopeBehavior.GetPropertyValueOwnersByScopeItems<T>(scopeTemporaryCacheInformation);
    }

    public IList<CoreObjectIdentifier> GetOwnerIdentifiers<T>(
        ObjectCache<CoreObjectIdentifier, IList<CoreObjectIdentifier>> cache,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation) where T : class, IPropertyOwner
    {
        // The cache is keyed only by this list's Identifier, so an entry computed for one T is
        // returned for later calls with a different T on the same cache.
        return cache.Get(Identifier) ?? cache.Set(Identifier, GetOwnerIdentifiersInternal<T>());
    }

    private IList<CoreObjectIdentifier> GetOwnerIdentifiersInternal<T>() where T : class, IPropertyOwner
    {
        var typeIds = new HashSet<short>();
        // True when T is IElement or a type IElement is assignable to, so a broader owner type can
        // select both elements and documents, while T = IElement selects elements only.
        var hasElements = typeof(T).IsAssignableFrom(typeof(IElement));
        var hasDocuments = typeof(T).IsAssignableFrom(typeof(IDocument));
        if (hasElements)
        {
            typeIds.Add(ElementData.RunTimeClass().TypeId);
        }
        if (hasDocuments)
        {
            typeIds.Add(DocumentData.RunTimeClass().TypeId);
        }

        // When T matches neither elements nor documents, the registry query is skipped and an
        // empty list is returned.
        if (typeIds.Count == 0)
        {
            return new List<CoreObjectIdentifier>();
        }

        // Distinct owner identifiers from the query are then narrowed to those whose TypeId is one
        // of the collected type ids.
        var query = _registry.RestrictedListPackageRegistry.GetGroupPropertyOwnersInRestrictedListQuery(this).Distinct();
        var ownersIdentifiers = query.Execute();
        return ownersIdentifiers.Where(i => typeIds.Contains(i.TypeId)).ToList();
    }

    /// <summary>
    /// Lazy filter that does not go through the scope behavior: an item is kept only if its owner
    /// is a group property owner that reports membership in this list, so other owner kinds are
    /// always dropped.
    /// </summary>
    public IEnumerable<IPropertyOwnerScopeItem> Contains(ICollection<IPropertyOwnerScopeItem> scopeItems,
        ScopeTemporaryCacheInformation scopeTemporaryCacheInformation)
    {
        return scopeItems.Where(scopeItem => ContainsPropertyValueOwner(scopeItem.PropertyOwner));

        bool ContainsPropertyValueOwner(IPropertyOwner propertyOwner)
        {
            return propertyOwner is IGroupPropertyOwner groupPropertyOwner &&
                   groupPropertyOwner.IsInRestrictedList(this);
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

    /// <summary>
    /// Traversal is delegated as a whole to the scope behavior.
    /// </summary>
    public void Traverse(int level)
    {
        _propertyValueOwnersScopeBehavior.Traverse(level);
    }
}
