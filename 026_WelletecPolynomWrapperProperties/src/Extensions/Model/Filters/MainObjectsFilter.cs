/*
 * Decides which model objects are shown under the current user's filter options, and builds
 * matching search scopes. Three checks combine: applicability, membership in enabled restricted
 * lists, and hiding multi-groups that have no filtered elements in any descendant. Init must run
 * before anything else, since every member reads the registries it stores. When the properties
 * registry reports filtration as ignored, objects are always shown, publisher lists come back
 * empty and no scope is built. User options come from the security manager's current user, and a
 * missing user means no option-based filtering.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Applicability;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.RestrictedLists;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Search;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Security;
using Welletec.Polynom.Wrapper.Security.Extensions.Model;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Filters;

public class MainObjectsFilter : IMainObjectsFilter
{
    public bool ShouldBeShown(IModelObject modelObject)
    {
        if (IsGlobalFiltrationIgnored)
        {
            return true;
        }

        // The && chain short-circuits, so the recursive multi-group check runs only for objects
        // that passed the applicability and restricted-list checks.
        return IsSuitableByApplicability(modelObject) && IsSuitableByRestrictedList(modelObject) &&
               IsSuitableByEmptyMultiGroups(modelObject);
    }

    /// <summary>
    /// Collects publishers for every user option the filter reads, and stops early with whatever it
    /// has gathered when there is no current user or no restricted-list options.
    /// </summary>
    public IList<IPublisher> GetFilterOptionsPublishers()
    {
        var propertyPublishers = new List<IPublisher>();

        if (IsGlobalFiltrationIgnored)
        {
            return propertyPublishers;
        }

        var currentUserOptions = GetCurrentUserOptions();
        if (currentUserOptions == null)
        {
            return propertyPublishers;
        }

        // ViewApplicableOnly and ViewGroupsWithElementsOnly are observed through member proxies on
        // the user's options.
        propertyPublishers.Add(new MemberProxy(currentUserOptions, nameof(currentUserOptions.ViewApplicableOnly)));
        propertyPublishers.Add(new MemberProxy(currentUserOptions, nameof(currentUserOptions.ViewGroupsWithElementsOnly)));

        var restrictedListUserOptions = _propertiesModelRegistry.GetRestrictedListUserOptions(
            currentUserOptions.RestrictedListUserOptions);
        if (restrictedListUserOptions == null)
        {
            return propertyPublishers;
        }

        // The collection of per-list options is added as a publisher itself, followed by each
        // item's IsEnabled member.
        propertyPublishers.Add(restrictedListUserOptions.UserOptionsForRestrictedLists);
        foreach (var userOption in restrictedListUserOptions.UserOptionsForRestrictedLists)
        {
            propertyPublishers.Add(new MemberProxy(userOption, nameof(userOption.IsEnabled)));
        }

        propertyPublishers.Add(new MemberProxy(restrictedListUserOptions,
            nameof(restrictedListUserOptions.IsSuitableForAllRestrictedLists)));
        propertyPublishers.Add(new MemberProxy(restrictedListUserOptions,
            nameof(restrictedListUserOptions.IsWithoutAllRestrictedLists)));

        return propertyPublishers;
    }

    /// <summary>
    /// Unlike the option publishers, these are per object: an applicable object's Applicability
    /// member only while applicable-only viewing is on, and a group owner's restricted-list data
    /// only while some list is enabled.
    /// </summary>
    public IList<IPublisher> GetFilteredObjectsPublishers(IList<IModelObject> modelObjects)
    {
        var propertyPublishers = new List<IPublisher>();

        if (IsGlobalFiltrationIgnored)
        {
            return propertyPublishers;
        }

        if (_applicabilityPackageRegistry.IsViewApplicableOnly())
        {
            var applicableApiObjects = modelObjects.OfType<IApplicableApiObject>();
            foreach (var applicableObject in applicableApiObjects)
            {
                propertyPublishers.Add(new MemberProxy(applicableObject, nameof(applicableObject.Applicability)));
            }
        }

        var restrictedListUserOptions = GetRestrictedListUserOptions();
        if (restrictedListUserOptions == null)
        {
            return propertyPublishers;
        }

        if (restrictedListUserOptions.UserOptionsForRestrictedLists.Any(x => x.IsEnabled))
        {
            var containers = modelObjects.OfType<IGroupPropertyOwner>();
            foreach (var container in containers)
            {
                propertyPublishers.Add(container.Data.RestrictedListGroupPropertyOwnerData);
            }
        }

        // The two mode flags are added whenever restricted-list options exist, even when no list
        // is enabled.
        propertyPublishers.Add(new MemberProxy(restrictedListUserOptions,
            nameof(restrictedListUserOptions.IsSuitableForAllRestrictedLists)));
        propertyPublishers.Add(new MemberProxy(restrictedListUserOptions,
            nameof(restrictedListUserOptions.IsWithoutAllRestrictedLists)));

        return propertyPublishers;
    }

    public bool IsGlobalFiltrationIgnored => _propertiesModelRegistry.IsFiltrationIgnored;

    public bool IsThereFilterByApplicability => _applicabilityPackageRegistry.IsViewApplicableOnly();

    public bool IsThereFilterByGroupsWithElements
    {
        get
        {
            var currentUserOptions = GetCurrentUserOptions();
            return currentUserOptions != null && currentUserOptions.ViewGroupsWithElementsOnly;
        }
    }

    /// <summary>
    /// Returns null when filtration is ignored or when neither scope applies; otherwise returns the
    /// intersection of the applicability and restricted-list scopes.
    /// </summary>
    public IPropertyOwnerScope GetFilterScope()
    {
        if (IsGlobalFiltrationIgnored)
        {
            return null;
        }

        var scopes = new List<IPropertyOwnerScope?>();

        scopes.Add(CreateApplicabilityScope());
        scopes.Add(CreateRestrictedListScope());
        var cacheInformation = new ScopeTemporaryCacheInformation();
        // Scopes are ordered by owner count and share one temporary cache; with counts 500 and 20,
        // the 20-owner scope starts the chain and the other is intersected into it.
        var filteredScopes = scopes
            .Where(scope => scope != null)
            .OrderBy(scope => scope.GetCount<IPropertyOwner>(cacheInformation))
            .ToList();
        // FirstOrDefault gives null when both scopes were dropped, and the loop then does nothing.
        IPropertyOwnerScope currentScope = filteredScopes.FirstOrDefault();
        foreach (var scope in filteredScopes.Skip(1))
        {
            // The null-conditional keeps the result null once any intersection returns null.
            currentScope = currentScope?.Intersect(scope);
        }

        return currentScope;
    }

    /// <summary>
    /// Yields no scope in without-all mode, when there are no options, or when no list is enabled;
    /// a single enabled list is its own scope, and two or more are unioned.
    /// </summary>
    private IPropertyOwnerScope CreateRestrictedListScope()
    {
        if (IsWithoutAllRestrictedLists)
        {
            return null;
        }

        var restrictedListUserOptions = GetRestrictedListUserOptions();
        if (restrictedListUserOptions == null)
        {
            return null;
        }

        List<IRestrictedList> restrictedLists = restrictedListUserOptions.UserOptionsForRestrictedLists
            .Where(item => item.IsEnabled)
            .Select(item => item.RestrictedList).ToList();
        if (restrictedLists.Count == 0)
        {
            return null;
        }

        if (restrictedLists.Count == 1)
        {
            return restrictedLists[0];
        }

        return new UnionPropertyOwnerScope(_propertiesModelRegistry, restrictedLists);
    }

    /// <summary>
    /// Returns null when applicable-only viewing is off, so GetFilterScope drops it.
    /// </summary>
    private ISimpleCondition? CreateApplicabilityScope()
    {
        if (!IsThereFilterByApplicability)
        {
            return null;
        }

        IConcept concept = _propertiesModelRegistry.ConceptsPackageRegistry.ApplicabilityConcept;
        var propDef = _propertiesModelRegistry.PropertyDefinitionsPackageRegistry.ApplicabilityPropDef;
        ISimpleCondition condition = _propertiesModelRegistry.SearchPackageRegistry.CreateSimpleCondition(concept, propDef, CoreObjectStorageType.Transient);
        // The condition matches owners whose applicability is not Forbidden, and it is built in
        // transient storage.
        condition.Operation = (int)Wrapper.Common.Extensions.Model.MetaInformation.Common.TextBasedComparisonOperation.NotEqual;
        condition.AssignPropertyValue(_applicabilityPackageRegistry.GetEnumPropertyValueProxy(
            ApplicabilityKind.Forbidden));

        return condition;
    }

    public bool IsThereFilterByRestrictedList
    {
        get
        {
            var restrictedListUserOptions = GetRestrictedListUserOptions();
            return restrictedListUserOptions != null && restrictedListUserOptions.IsThereAnyEnabledRestrictedList;
        }
    }

    private bool IsWithoutAllRestrictedLists
    {
        get
        {
            var restrictedListUserOptions = GetRestrictedListUserOptions();
            return restrictedListUserOptions != null && restrictedListUserOptions.IsWithoutAllRestrictedLists;
        }
    }

    private bool IsSuitableForAllRestrictedLists
    {
        get
        {
            var restrictedListUserOptions = GetRestrictedListUserOptions();
            return restrictedListUserOptions != null && restrictedListUserOptions.IsSuitableForAllRestrictedLists;
        }
    }

    /// <summary>
    /// The applicability filter counts here only while filtration is not ignored, although
    /// IsThereFilterByApplicability itself does not check that.
    /// </summary>
    public bool IsThereAnyEnabledFilters
    {
        get
        {
            if (IsGlobalFiltrationIgnored)
            {
                return false;
            }

            return IsThereFilterByApplicability || IsThereFilterByRestrictedList || IsThereFilterByGroupsWithElements;
        }
    }

    /// <summary>
    /// The security and applicability registries are read from the properties registry once, here,
    /// and then kept.
    /// </summary>
    public void Init(IPropertiesModelRegistry propertiesModelRegistry)
    {
        _propertiesModelRegistry = propertiesModelRegistry;
        _securityModelRegistry = propertiesModelRegistry.SecurityModelRegistry;
        _applicabilityPackageRegistry = _propertiesModelRegistry.ApplicablePackageRegistry;
    }

    private IUserOptions GetCurrentUserOptions()
    {
        ISecurityManager securityManager = _securityModelRegistry.SecurityManager;
        if (securityManager == null)
        {
            // A missing security manager is an error, while a missing current user just yields
            // null options.
            throw new NullReferenceException(nameof(securityManager));
        }

        return securityManager.CurrentUser?.Options;
    }

    /// <summary>
    /// Objects that are not multi-groups pass. A multi-group passes when the groups-with-elements
    /// filter is off, when it has filtered elements, or when any child passes, checked recursively.
    /// </summary>
    private bool IsSuitableByEmptyMultiGroups(IModelObject modelObject)
    {
        var multiGroup = modelObject as IMultiGroup;
        if (multiGroup == null)
        {
            return true;
        }

        // если фильтр не включён, то и смысла проверять нет
        if (!IsThereFilterByGroupsWithElements)
        {
            return true;
        }

        // если у многосостава есть подходящие по фильтрам элементы, то показываем группу любого уровня вложенности
        if (multiGroup.GetAllFilteredElements().Any())
        {
            return true;
        }

        // если подходящих по фильтрам элементов нет, то проверяем, нет ли их в подгруппах
        return HasSuitableMultiGroupInChildren(multiGroup);
    }

    /// <summary>
    /// A child that is not a multi-group counts as suitable, so such a child alone keeps its parent
    /// shown.
    /// </summary>
    private bool HasSuitableMultiGroupInChildren(IMultiGroup multiGroup)
    {
        return multiGroup.ChildNodes.Any(IsSuitableByEmptyMultiGroups);
    }

    private IRestrictedListUserOptions GetRestrictedListUserOptions()
    {
        var userOptions = GetCurrentUserOptions();
        return userOptions == null
            ? null
            : _propertiesModelRegistry.GetRestrictedListUserOptions(userOptions.RestrictedListUserOptions);
    }

    private bool IsSuitableByRestrictedList(IModelObject modelObject)
    {
        // A multi-cataloged item is judged by its group property owner; because of the arm order,
        // an object of both kinds takes the first arm.
        IGroupPropertyOwner? groupPropertyOwner = modelObject switch
        {
            IMultiCatalogedItem multiCatalogedItem => multiCatalogedItem.GroupPropertyOwner,
            IGroupPropertyOwner gpo => gpo,
            _ => null
        };

        if (groupPropertyOwner == null)
        {
            return true;
        }

        IRestrictedListUserOptions restrictedListUserOptions = GetRestrictedListUserOptions();
        if (restrictedListUserOptions == null)
        {
            return true;
        }

        List<IRestrictedList> restrictedLists = restrictedListUserOptions.UserOptionsForRestrictedLists
            .Where(item => item.IsEnabled)
            .Select(item => item.RestrictedList)
            .ToList();

        // With no enabled list there is nothing to filter by, so the owner passes.
        if (restrictedLists.Count == 0)
        {
            return true;
        }

        // count is the number of enabled lists that contain the owner.
        var count = restrictedLists
            .Where(restrictedList => groupPropertyOwner.IsInRestrictedList(restrictedList))
            .ToList().Count;
        var isThereSuitableRestrictedList = count != 0;
        // In without-all mode, an owner is shown only when it is in none of the enabled lists.
        if (IsWithoutAllRestrictedLists)
        {
            return !isThereSuitableRestrictedList;
        }

        // Outside without-all mode, an owner that is in no enabled list is hidden.
        if (!isThereSuitableRestrictedList)
        {
            return false;
        }

        // Example with three enabled lists and the owner in two: count is 2, so the owner is shown
        // unless all lists are required, in which case 2 differs from 3 and it is hidden.
        return !IsSuitableForAllRestrictedLists || count == restrictedLists.Count;
    }

    /// <summary>
    /// With no current user there is no applicability filtering; otherwise the registry decides,
    /// given whether applicable-only viewing is on.
    /// </summary>
    private bool IsSuitableByApplicability(IModelObject modelObject)
    {
        var currentUserOptions = GetCurrentUserOptions();
        if (currentUserOptions == null)
        {
            return true;
        }

        bool applicableOnly = _applicabilityPackageRegistry.IsViewApplicableOnly();
        return _applicabilityPackageRegistry.IsSuitableByApplicability(modelObject, applicableOnly);
    }

    private IApplicabilityPackageRegistry _applicabilityPackageRegistry;
    private IPropertiesModelRegistry _propertiesModelRegistry;
    private ISecurityModelRegistry _securityModelRegistry;
}
