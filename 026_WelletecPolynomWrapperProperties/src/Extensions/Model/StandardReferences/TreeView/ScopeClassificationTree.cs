/*
 * Works out which groups, catalogs and references a classification tree should show for the scopes
 * and items in ItemsSource, and answers tree-building queries from that result. On each change
 * ItemsChanged calls DetectContent, which clears every cached set. It then resolves the combined
 * scopes into scope items and full nodes, walks owner and ancestor relations to collect partial
 * nodes, and derives catalogs from all nodes and references from those catalogs. Only after that
 * does ScopePublisher emit a ValueChangedEvent. GetRootNodes, GetChildrenNodes, IsTreeNode and the
 * filter and iterator read these sets, so they reflect only the most recent DetectContent run.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Events;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.ItemsSources;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

/// <summary>
/// Classification tree restricted to scope content. Full nodes are groups shown with their whole
/// subtree, and partial nodes are groups shown only as a path down to matched items. Children are
/// shown or subscribed only when they belong to one of these sets.
/// </summary>
[LocationProducer(Id = "62115E1C-FBCA-4083-85FA-1949DFA424A2")]
public class ScopeClassificationTree : ClassificationTree
{
    /// <summary>
    /// Live catalogs owning at least one partial or full node, filled by AddCatalog during
    /// DetectContent and searched by GetCatalogs.
    /// </summary>
    internal readonly HashSet<IBaseCatalog> AllCatalogs;

    /// <summary>
    /// Live standard references reached from AllCatalogs through each catalog kind's
    /// standard-reference role.
    /// </summary>
    internal readonly HashSet<IReference> AllReferences;

    /// <summary>
    /// Groups shown with their complete subtree; IsFullNode also treats any descendant of one of
    /// these groups as full.
    /// </summary>
    [SuppressMessage("Style", "IDE0051:Удалите неиспользуемые закрытые члены", Justification = "<Ожидание>")]
    internal readonly HashSet<IBaseGroup> FullNodes;

    /// <summary>
    /// Groups shown only as ancestors or owners of matched content; AddPartialNode never adds a
    /// group that is already in FullNodes.
    /// </summary>
    [SuppressMessage("Style", "IDE0051:Удалите неиспользуемые закрытые члены", Justification = "<Ожидание>")]
    internal readonly HashSet<IBaseGroup> PartialNodes;

    /// <summary>
    /// Matched property owners, including the owners of matched table rows;
    /// GetPartialGroupClassificationItems uses it to choose which multigroup elements to list.
    /// </summary>
    internal readonly HashSet<IPropertyOwner> PropertyOwnerItems;

    /// <summary>
    /// Union of PartialNodes and FullNodes, rebuilt near the end of DetectContent; catalog
    /// detection and root and child filtering test membership here.
    /// </summary>
    private readonly HashSet<IBaseGroup> _allPartialAndFullNodes;

    private readonly ScopeClassificationTreeFilter _filter;

    private readonly IPropertiesModelRegistry _registry;

    private readonly ISubscriptionsManager _subscriptionsManager;

    /// <summary>
    /// Lazily built list for GetAllApplicableNodes; DetectContent resets it to null so the next
    /// call rebuilds it from the new node sets.
    /// </summary>
    private List<IBaseGroup> _allApplicableNodes;

    /// <summary>
    /// Created on first access to Iterator and kept for the tree's lifetime.
    /// </summary>
    private ScopeClassificationTreeIterator _iterator;

    private Publisher _scopePublisher;

    /// <summary>
    /// The base tree receives every standard reference from the registry as its starting content,
    /// and the node sets here narrow what is actually shown.
    /// </summary>
    public ScopeClassificationTree(IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager, ClassificationTreeOptions options = ClassificationTreeOptions.Elements)
        : base(registry, subscriptionsManager, registry.StandardReferencesPackageRegistry.AllStandardReferences, options, "ScopeClassificationTree")
    {
        _registry = registry;
        _subscriptionsManager = subscriptionsManager;
        FullNodes = new HashSet<IBaseGroup>();
        PartialNodes = new HashSet<IBaseGroup>();
        _allPartialAndFullNodes = new HashSet<IBaseGroup>();
        _allApplicableNodes = null;
        AllCatalogs = new HashSet<IBaseCatalog>();
        AllReferences = new HashSet<IReference>();
        PropertyOwnerItems = new HashSet<IPropertyOwner>();
        // The items source gets ItemsChanged as its change callback, so a change there recomputes
        // the content and notifies ScopePublisher.
        ItemsSource = new SimpleClassificationItemsSource
        {
            ItemsChanged = ItemsChanged
        };

        // The filter is handed this tree so it can query the node sets computed here.
        _filter = new ScopeClassificationTreeFilter(_registry, this);
    }

    public override CoreVirtualTreeFilter CoreFilter => _filter;

    public SimpleClassificationItemsSource ItemsSource { get; }

    public override ITreeIterator Iterator => _iterator ?? (_iterator = new ScopeClassificationTreeIterator(this, _registry));

    /// <summary>
    /// Created on first use; ItemsChanged reads this property, so the publisher exists after the
    /// first content change even if nobody subscribed first.
    /// </summary>
    public Publisher ScopePublisher => _scopePublisher ?? (_scopePublisher = new Publisher(_subscriptionsManager));

    /// <summary>
    /// The three catalog kinds expose Reference through separate interfaces, so the switch tests
    /// them in order and the first matching case decides; catalogs of any other kind never match.
    /// </summary>
    internal IEnumerable<IBaseCatalog> GetCatalogs(IReference reference)
    { 
        return AllCatalogs.Where(catalog => catalog switch
                {
                    IViewpointCatalog x   => x.Reference == reference,
                    IDocumentCatalog x    => x.Reference == reference,
                    ICatalog x            => x.Reference == reference,
                    _                     => false                    
                });
    }

    /// <summary>
    /// Narrows the scope to owners of type T with ScopesSimplifier, then flattens the grouped scope
    /// items into allItems; the HashSet drops items already collected by an earlier call in the
    /// same pass.
    /// </summary>
    private void ProcessSimplifyScope<T>(IPropertyOwnerScope propertyOwnerScope, ScopeTemporaryCacheInformation scopesCache, HashSet<IPropertyOwnerScopeItem> allItems)
        where T : class, IPropertyOwner
    {
        foreach (IPropertyOwnerScopeItem scopeItem in ScopesSimplifier.SimplifyScope<T>(propertyOwnerScope, _registry).GetScopeItems<T>(scopesCache).SelectMany(t => t))
        {
            allItems.Add(scopeItem);
        }
    }

    /// <summary>
    /// Same as ProcessSimplifyScope but reads the scope as given; used once the scope has already
    /// been simplified.
    /// </summary>
    private void ProcessScopeItems<T>(IPropertyOwnerScope propertyOwnerScope, ScopeTemporaryCacheInformation scopesCache, HashSet<IPropertyOwnerScopeItem> allItems)
        where T : class, IPropertyOwner
    {
        foreach (IPropertyOwnerScopeItem scopeItem in propertyOwnerScope.GetScopeItems<T>(scopesCache).SelectMany(t => t))
        {
            allItems.Add(scopeItem);
        }
    }

    /// <summary>
    /// Collects scope items and, as a side effect, adds full and partial nodes. Group, catalog and
    /// reference scopes produce nodes only. A union splits into those kinds plus a remainder, and
    /// items come from the remainder. Any other scope is simplified on the first call
    /// (isScopeAlreadySimplified false) and then passed back in once with the flag true, where its
    /// items are read directly.
    /// </summary>
    private HashSet<IPropertyOwnerScopeItem> DetectAllItems(bool isScopeAlreadySimplified, IPropertyOwnerScope scope)
    {
        // Live items put directly into ItemsSource are always part of the result, including on the
        // recursive call, because each call rebuilds this set from ItemsSource.
        var allItems = new HashSet<IPropertyOwnerScopeItem>(
            ItemsSource.Items
                .Where(t => t.IsAlive)
                .Select(t => new PropertyOwnerScopeItem(t, _registry.CommonModelRegistry.ObjectIdGenerator)));

        // One cache shared by every GetScopeItems call in this pass, so several owner types read
        // from the same scope reuse intermediate results.
        var scopesCache = new ScopeTemporaryCacheInformation();
        // Dynamic scopes are unwrapped first, so the switch dispatches on the concrete scope they
        // wrap.
        IPropertyOwnerScope innerScope = DynamicPropertyOwnerScope.GetInnerScope(scope);
        var enableViewpoints = Viewpoints && ViewpointCatalog;
        var enableDocuments = Documents && (DocumentCatalog || OnlyDocumentCatalog);

        //Пока что это костыль.
        //В дерево могут попасть группы только трех видов: многодерево, многокаталог и обычная группа(дополнительно вьюпоинт и документы).
        //Опыт показывает, что глубоко в дерево спускаются редко.
        //Идея заключается в том, чтобы обрабатывать только одно дерево(обычное или многодерево) актуальное для контекстного поиска. Если выбраны многодерево и многокаталог, то необходимо обрабатывать только многодерево. Группа соответственно широковещательный вариант.
        //Сейчас же, если внутри многодерева есть элемент, который принадлежит находится еще и в обычном дереве, то мы обработаем его и там, и там.

        //А также из-за такого подхода дерево, в котором обрабатываются объекты может оказаться очень тяжелым, так как надо загрузить полноценную иерархию.
        //Так, например, если есть организация, в которой обычное дерево, то ДПО(оно лежит в многодереве), осуществит дальнейший подъем вверх, тем самым мы загрузим очень
        //тяжелое дерево, однако реальное показанное дерево будет состоять только из классифицированной организации.
        switch (innerScope)
        {
            // Groups and catalogs listed inside the union become full nodes directly; only the
            // remaining scopes are resolved into items.
            case UnionPropertyOwnerScope scopeUnion:
                {
                    List<IBaseGroup> groupScopes = scopeUnion.Scopes.OfType<IBaseGroup>().ToList();

                    if (groupScopes.Count > 0)
                    {
                        AddFullNodes(groupScopes);

                        // The ancestors of the listed groups are fetched in one batch and become
                        // partial nodes, giving a path from the catalog roots down to each full
                        // group.
                        var groupScopesNodes = GetFetchedAllParentNodes(groupScopes);
                        AddPartialNodes(groupScopesNodes);
                    }

                    var catalogScopes = scopeUnion.Scopes.OfType<IBaseCatalog>().ToList();

                    if (catalogScopes.Count > 0)
                    {
                        // Root nodes of every listed catalog are fetched in one batch, and all of
                        // them become full nodes.
                        IDictionary<IModelObject, IEnumerable<IModelObject>> catalogScopesNodes = _registry.FetchManyEndRoleObjects(catalogScopes, BaseCatalogData.RoleRootNodes);

                        AddFullNodes(catalogScopesNodes.SelectMany(item => item.Value).OfType<IBaseGroup>());
                    }

                    // Everything that was neither a group nor a catalog; the casts to
                    // IPropertyOwnerScope let Except compare against the union's own scope
                    // sequence.
                    List<IPropertyOwnerScope> otherOwnerScopes = scopeUnion.Scopes.Except(groupScopes.OfType<IPropertyOwnerScope>()).Except(catalogScopes.OfType<IPropertyOwnerScope>()).ToList();
                    IPropertyOwnerScope scope2;
                    // Several remaining scopes are merged into one, a single scope is used as is,
                    // and none gives null, which skips item collection. For example, three scopes
                    // A, B and C fold into (A ∪ B) ∪ C.
                    if (otherOwnerScopes.Count > 1)
                    {
                        scope2 = otherOwnerScopes.Aggregate((ownerScopeLeft, ownerScopeRight) => ownerScopeLeft.Union(ownerScopeRight));
                    }
                    else
                    {
                        scope2 = otherOwnerScopes.FirstOrDefault();
                    }

                    if (scope2 != null)
                    {
                        if (enableDocuments)
                        {
                            // With documents enabled, owners are narrowed to IGroupPropertyOwner;
                            // otherwise only to IElement.
                            ProcessSimplifyScope<IGroupPropertyOwner>(scope2, scopesCache, allItems);
                        }
                        else
                        {
                            ProcessSimplifyScope<IElement>(scope2, scopesCache, allItems);

                            if (enableDocuments)
                            {
                                ProcessSimplifyScope<IDocument>(scope2, scopesCache, allItems);
                            }
                        }

                        // Viewpoint items are added on top of the element or document items, not
                        // instead of them.
                        if (enableViewpoints)
                        {
                            ProcessSimplifyScope<IViewpoint>(scope2, scopesCache, allItems);
                        }
                    }
                }
                break;

            // A single group scope is shown with its full subtree, and its ancestors are shown as
            // the path to it.
            case IBaseGroup groupScope:
                AddFullNode(groupScope);
                AddPartialNodes(groupScope.AllParentNodes);
                break;

            case IBaseCatalog catalogScope:
                AddFullNodes(catalogScope.RootNodes);
                break;

            // Every catalog of the reference contributes its roots as full nodes. The document and
            // viewpoint catalogs are added only when both the option and the matching catalog flag
            // are set.
            case IReference referenceScope:
                AddFullNodes(referenceScope.Catalogs);

                if (enableDocuments)
                {
                    AddFullNodes(new[] { referenceScope.DocumentCatalog });
                }

                if (enableViewpoints)
                {
                    AddFullNodes(new[] { referenceScope.ViewpointCatalog });
                }

                break;

            // Any other scope kind goes through two passes: first simplify, then recurse with the
            // simplified scope.
            default:
                if (isScopeAlreadySimplified)
                {
                    if (enableDocuments)
                    {
                        ProcessScopeItems<IGroupPropertyOwner>(innerScope, scopesCache, allItems);
                    }
                    else
                    {
                        ProcessScopeItems<IElement>(innerScope, scopesCache, allItems);

                        if (enableDocuments)
                        {
                            ProcessScopeItems<IDocument>(innerScope, scopesCache, allItems);
                        }
                    }

                    if (enableViewpoints)
                    {
                        ProcessScopeItems<IViewpoint>(innerScope, scopesCache, allItems);
                    }

                    // Table rows are always collected here so DetectContent can add each row's
                    // owner as a matched property owner.
                    ProcessScopeItems<ITablePropertyRow>(innerScope, scopesCache, allItems);
                }
                else
                {
                    // Starts from the unsimplified scope; the branches below replace it with the
                    // simplified owner scope.
                    IPropertyOwnerScope resultScope = scope;

                    if (enableDocuments)
                    {
                        resultScope = ScopesSimplifier.SimplifyScope<IGroupPropertyOwner>(scope, _registry);
                    }
                    else
                    {
                        resultScope = ScopesSimplifier.SimplifyScope<IElement>(scope, _registry);

                        if (enableDocuments)
                        {
                            resultScope = ScopesSimplifier.SimplifyScope<IDocument>(scope, _registry);
                        }
                    }

                    if (enableViewpoints)
                    {
                        var scopeTmp = ScopesSimplifier.SimplifyScope<IViewpoint>(scope, _registry);
                        // The viewpoint scope is merged into the owner scope; if that scope is
                        // null the viewpoint scope is used on its own.
                        resultScope = resultScope?.Union(scopeTmp) ?? scopeTmp;
                    }

                    // The recursion is one level deep: with the flag set, the default case takes
                    // the non-recursive branch, and the other cases never recurse.
                    return DetectAllItems(true, resultScope);
                }

                break;
        }

        return allItems;
    }

    /// <summary>
    /// Adds the live ancestors of the given groups as partial nodes, then calls
    /// AppendAllParentNodes to fetch the ancestors of those. AddPartialNode ignores repeats, so
    /// overlapping chains cost only extra lookups.
    /// </summary>
    private void DetectOwnerGroups(ICollection<IBaseGroup> groups)
    {
        var allNodes = new HashSet<IBaseGroup>();

        foreach (IBaseGroup t in GetFetchedAllParentNodes(groups))
        {
            if (t.IsAlive && allNodes.Add(t))
            {
                AddPartialNode(t);
            }
        }

        AppendAllParentNodes(allNodes);
    }

    /// <summary>
    /// For each matched owner, the owner node is fetched in two batches: one through the
    /// group-property-owner role and one through the viewpoint role. Live, non-null owner groups
    /// become partial nodes, and their ancestors follow.
    /// </summary>
    private void DetectOwnerGroups(ICollection<IPropertyOwner> propertyOwners)
    {
        var allNodes = new HashSet<IBaseGroup>();

        var parentGroups = new List<IBaseGroup>();
        var owning = _registry.FetchOneEndRoleObjects(propertyOwners.OfType<IGroupPropertyOwner>(), IGroupPropertyOwnerDataProxy.RoleOwnerNode);
        var ownerGroups = owning.Select(item => item.Value).OfType<IBaseGroup>();
        parentGroups.AddRange(ownerGroups);
        var viewpointOwners = _registry.FetchOneEndRoleObjects(propertyOwners.OfType<IViewpoint>(), ViewpointData.RoleOwnerNode);
        var viewpointGroups = viewpointOwners.Select(item => item.Value).OfType<IBaseGroup>();
        parentGroups.AddRange(viewpointGroups);

        foreach (IBaseGroup modelObject in parentGroups)
        {
            // The null check covers owners whose role has no value in the fetched dictionary.
            if (modelObject?.IsAlive == true && allNodes.Add(modelObject))
            {
                AddPartialNode(modelObject);
            }
        }

        AppendAllParentNodes(allNodes);
    }

    private void AppendAllParentNodes(ICollection<IBaseGroup> groups)
    {
        IEnumerable<IBaseGroup> allNodes = GetFetchedAllParentNodes(groups);
        AddPartialNodes(allNodes);
    }

    /// <summary>
    /// A single batched fetch of the all-parent-nodes role for every group in the collection;
    /// values that are not groups are dropped by OfType.
    /// </summary>
    private IEnumerable<IBaseGroup> GetFetchedAllParentNodes(ICollection<IBaseGroup> groups)
    {
        IDictionary<IModelObject, IEnumerable<IModelObject>> allNodes = _registry.FetchManyEndRoleObjects(groups, BaseGroupData.RoleAllParentNodes);
        return allNodes.SelectMany(item => item.Value).OfType<IBaseGroup>();
    }

    /// <summary>
    /// Scans every node element once and indexes the multigroups by the identifier of the element
    /// each entry refers to. Each owner is then looked up in that index. Its cost grows with the
    /// total number of node elements, not with the number of owners.
    /// </summary>
    private void DetectMultiGroupsByAllNodeElements(IEnumerable<IGroupPropertyOwner> groupPropertyOwners)
    {
        IModelCollection<IMultiCatalogedItem> multiCatalogedItems = _registry.CatalogizationPackageRegistry.AllNodeElements;
        var dictionary = new Dictionary<CoreObjectIdentifier, List<IMultiGroup>>();

        foreach (IMultiCatalogedItem multiCatalogedItem in multiCatalogedItems)
        {
            // The element identifier is read from the stored member reference, so the element
            // itself need not be loaded to test its type.
            CoreObjectIdentifier elementIdentifier = multiCatalogedItem.Data.GetMemberReference(MultiCatalogedItemData.RoleMultiCatalogedElement);
            if (elementIdentifier.TypeId != ElementData.RunTimeClass().ShortClassId)
            {
                continue;
            }

            // An element cataloged in several multigroups collects all of them under one key.
            if (!dictionary.TryGetValue(elementIdentifier, out var groups))
            {
                groups = new List<IMultiGroup>();
                dictionary.Add(elementIdentifier, groups);
            }

            groups.Add(multiCatalogedItem.MultiGroup);
        }

        var returnGroups = new HashSet<IBaseGroup>();

        foreach (IGroupPropertyOwner groupPropertyOwner in groupPropertyOwners)
        {
            if (!dictionary.TryGetValue(groupPropertyOwner.Identifier, out List<IMultiGroup> multiGroups))
            {
                continue;
            }

            foreach (IMultiGroup t in multiGroups.Where(t => t.IsAlive))
            {
                AddPartialNode(t);
                returnGroups.Add(t);
            }
        }

        AppendAllParentNodes(returnGroups);
    }

    /// <summary>
    /// Fetches the owner-node and multi-catalog-node roles of all owners in two batches before
    /// ParentGroups is read owner by owner. Distinct keeps a multigroup shared by several owners
    /// from being processed twice.
    /// </summary>
    private void DetectMultiGroupsByMultiGroups(IReadOnlyCollection<IGroupPropertyOwner> groupPropertyOwners)
    {
        _registry.FetchRoleObjects(groupPropertyOwners, GroupPropertyOwnerData.RoleOwnerNode);
        _registry.FetchRoleObjects(groupPropertyOwners, GroupPropertyOwnerData.RoleMultiCatalogNode);

        List<IMultiGroup> multiGroupsParentNodes = groupPropertyOwners.SelectMany(t => t.ParentGroups).Distinct().ToList();

        foreach (IMultiGroup t in multiGroupsParentNodes.Where(t => t.IsAlive))
        {
            AddPartialNode(t);
        }

        // Ancestors are fetched for every parent multigroup, dead ones included; AddPartialNode
        // then drops any that are not alive.
        AppendAllParentNodes(multiGroupsParentNodes.OfType<IBaseGroup>().ToList());
    }

    /// <summary>
    /// Picks between scanning all node elements and fetching per owner, depending on how many
    /// owners there are compared with the node-element count.
    /// </summary>
    private void DetectMultiGroups(IReadOnlyCollection<IGroupPropertyOwner> groupPropertyOwners)
    {
        //если у всех выборок родительских элементов или элементов ВКН внутри дерева нет владельцев, ничего делать не надо
        if (groupPropertyOwners.Count == 0)
        {
            return;
        }

        //когда выборка верхнего (или достаточно верхнего) уровня
        //варианты: 100 процентов - ничего толком не будет работать; 50 процентов - какие-то объекты будут подгружены из-за попадания уже загруженных; 20 процентов - тоже что и выше. Линии как на графике выровняются уже при 10 процентах.
        int multiGroupsCount = _registry.GetAllNodeElementsCount();

        // Integer division sets the threshold. With 900 node elements the threshold is 300, so 300
        // owners use the full scan and 299 use the per-owner fetch. With fewer than 3 node
        // elements the threshold is 0, so the full scan is always used.
        if (groupPropertyOwners.Count >= multiGroupsCount / 3)
        {
            DetectMultiGroupsByAllNodeElements(groupPropertyOwners);
        }
        else
        {
            DetectMultiGroupsByMultiGroups(groupPropertyOwners);
        }
    }

    /// <summary>
    /// One batched fetch of the catalog role for every partial and full node; live catalogs are
    /// kept, and Distinct collapses the many nodes that share a catalog.
    /// </summary>
    private IList<IBaseCatalog> DetectAllCatalogs()
    {
        return _registry.FetchOneEndRoleObjects(_allPartialAndFullNodes, BaseGroupData.RoleCatalog)
            .Select(item => item.Value).OfType<IBaseCatalog>()
            .ToList()
            .Where(catalog => catalog.IsAlive)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// Each catalog kind stores its standard reference under its own role, so the catalogs are
    /// split by kind and fetched separately. Distinct removes a reference reached through several
    /// of its catalogs.
    /// </summary>
    private IEnumerable<IModelObject> DetectAllReferences(ICollection<IBaseCatalog> catalogs)
    {
        var viewpoints = catalogs.OfType<IViewpointCatalog>().ToList();
        var documents = catalogs.OfType<IDocumentCatalog>().ToList();
        var other = catalogs.OfType<ICatalog>().ToList();

        IEnumerable<IReference> viewpointReferences = GetReferencesFromCatalogs(viewpoints, ViewpointCatalogData.RoleStandardReference);
        IEnumerable<IReference> documentReferences = GetReferencesFromCatalogs(documents, DocumentCatalogData.RoleStandardReference);
        IEnumerable<IReference> otherReferences = GetReferencesFromCatalogs(other, CatalogData.RoleStandardReference);

        var allReferences = new List<IReference>();
        allReferences.AddRange(viewpointReferences);
        allReferences.AddRange(documentReferences);
        allReferences.AddRange(otherReferences);

        return allReferences.Distinct();
    }

    private IEnumerable<IReference> GetReferencesFromCatalogs<TCatalog>(ICollection<TCatalog> catalogs, IRunTimeRole role)
        where TCatalog : class, IBaseCatalog
    {
        // An empty collection returns at once, with no registry fetch.
        if (catalogs.Count == 0)
        {
            return Array.Empty<IReference>();
        }

        IDictionary<IModelObject, IModelObject> dictionary = _registry.FetchOneEndRoleObjects(catalogs, role);
        return dictionary.Select(item => item.Value)
            .OfType<IReference>()
            .Where(reference => reference != null && reference.IsAlive);
    }

    /// <summary>
    /// The order matters. Every set is cleared, items are resolved, matched groups and the groups
    /// of matched owners become partial nodes, and multigroups are detected. Only then is the node
    /// union frozen, catalogs derived from it, and references derived from the catalogs.
    /// </summary>
    private void DetectContent()
    {
        _allPartialAndFullNodes.Clear();
        _allApplicableNodes = null;
        AllCatalogs.Clear();
        AllReferences.Clear();
        PartialNodes.Clear();
        FullNodes.Clear();
        PropertyOwnerItems.Clear();

        // Aggregate has no seed here, so it runs only when ItemsSource.Scopes holds at least one
        // scope. Without scopes, only the live items placed in ItemsSource directly are used.
        HashSet<IPropertyOwnerScopeItem> allItems = ItemsSource.Scopes.Any()
            ? DetectAllItems(false, ItemsSource.Scopes.Aggregate((leftScope, rightScope) => leftScope.Union(rightScope)))
            : new HashSet<IPropertyOwnerScopeItem>(
                ItemsSource.Items
                    .Where(t => t.IsAlive)
                    .Select(t => new PropertyOwnerScopeItem(t, _registry.CommonModelRegistry.ObjectIdGenerator)));

        // With neither items nor full nodes, the method returns with all sets still empty, so no
        // catalogs or references are shown.
        if (allItems.Count == 0 && FullNodes.Count == 0)
        {
            return;
        }

        // Matched items that are themselves groups become partial nodes, and their ancestor chains
        // are added by the next call.
        var nodes = allItems.Select(item => item.PropertyOwner).OfType<IBaseGroup>().ToList();

        AddPartialNodes(nodes);
        // A List of groups binds to the group overload of DetectOwnerGroups; the HashSet of owners
        // below binds to the property-owner overload.
        DetectOwnerGroups(nodes);

        var tablePropertyRows = allItems.Select(t => t.PropertyOwner).OfType<ITablePropertyRow>().ToList();
        var po = new HashSet<IPropertyOwner>(allItems.Select(t => t.PropertyOwner));
        // A matched table row contributes its owning property owner, so the groups holding that
        // owner are shown too.
        foreach (ITablePropertyRow row in tablePropertyRows)
        {
            po.Add(row.Owner);
        }

        DetectOwnerGroups(po);
        DetectMultiGroups(po.OfType<IGroupPropertyOwner>().ToList());

        foreach (IPropertyOwner propertyOwnerItem in po)
        {
            PropertyOwnerItems.Add(propertyOwnerItem);
        }

        // The union is taken only after every partial and full node has been added, because
        // catalogs and the root and child filters are computed from it.
        foreach (IBaseGroup node in PartialNodes.Union(FullNodes))
        {
            _allPartialAndFullNodes.Add(node);
        }

        IList<IBaseCatalog> catalogs = DetectAllCatalogs();

        foreach (IBaseCatalog catalog in catalogs)
        {
            AddCatalog(catalog);
        }

        IEnumerable<IModelObject> references = DetectAllReferences(catalogs);
        foreach (IReference reference in references.OfType<IReference>())
        {
            AddReference(reference);
        }
    }

    /// <summary>
    /// Content is recomputed before the event is emitted, so subscribers reading the tree see the
    /// new sets.
    /// </summary>
    private void ItemsChanged()
    {
        DetectContent();
        ScopePublisher.EmitEvent(new ValueChangedEvent());
    }

    private void AddReference(IReference reference)
    {
        if (!AllReferences.Contains(reference) && reference.IsAlive)
        {
            AllReferences.Add(reference);
        }
    }

    private void AddCatalog(IBaseCatalog catalog)
    {
        if (!AllCatalogs.Contains(catalog) && catalog.IsAlive)
        {
            AllCatalogs.Add(catalog);
        }
    }

    /// <summary>
    /// Dead groups and groups already marked full are skipped, so a group first added as full is
    /// never also listed as partial.
    /// </summary>
    private void AddPartialNode(IBaseGroup group)
    {
        if (group.IsAlive && !PartialNodes.Contains(group) && !FullNodes.Contains(group))
        {
            PartialNodes.Add(group);
        }
    }

    private void AddPartialNodes(IEnumerable<IBaseGroup> groups)
    {
        foreach (IBaseGroup group in groups)
        {
            AddPartialNode(group);
        }
    }

    /// <summary>
    /// Adding a full node does not remove it from PartialNodes if it was added there earlier.
    /// </summary>
    private void AddFullNode(IBaseGroup group)
    {
        if (!FullNodes.Contains(group) && group.IsAlive)
        {
            FullNodes.Add(group);
        }
    }

    private void AddFullNodes(IEnumerable<IBaseGroup> groups)
    {
        foreach (IBaseGroup group in groups)
        {
            AddFullNode(group);
        }
    }

    /// <summary>
    /// Each catalog counts through its root nodes, which are all marked full.
    /// </summary>
    private void AddFullNodes(IEnumerable<IBaseCatalog> catalogs)
    {
        foreach (IBaseCatalog catalog in catalogs)
        {
            AddFullNodes(catalog.RootNodes);
        }
    }

    /// <summary>
    /// For a multigroup, lists only filtered elements and cataloged items whose property owner was
    /// matched; Union removes an entry appearing in both sequences. Other group kinds list nothing.
    /// </summary>
    internal IEnumerable<IAbleToHaveName> GetPartialGroupClassificationItems(IBaseGroup group)
    {
        if (group is IMultiGroup multiGroup)
        {
            IEnumerable<IGroupPropertyOwner> element = multiGroup.FilteredElements.Where(element => PropertyOwnerItems.Contains(element));
            IEnumerable<IMultiCatalogedItem> catalogedItems = multiGroup.FilteredMultiCatalogedItems.Where(item => PropertyOwnerItems.Contains(item.GroupPropertyOwner));
            return element.Union<IAbleToHaveName>(catalogedItems);
        }
        else
        {
            return Array.Empty<IAbleToHaveName>();
        }
    }

    /// <summary>
    /// A group is full if it is in FullNodes or any ancestor is. For example, with root R full, its
    /// child C gives true through R. Each call that misses FullNodes runs a registry fetch of the
    /// group's ancestors.
    /// </summary>
    internal bool IsFullNode(IBaseGroup group)
    {
        if (FullNodes.Contains(group))
        {
            return true;
        }

        return GetFetchedAllParentNodes(new[] { group }).Any(t => FullNodes.Contains(t));
    }

    private bool IsPartialNode(IBaseGroup group)
    {
        return PartialNodes.Contains(group);
    }

    internal bool IsTreeNode(IBaseGroup group)
    {
        return IsPartialNode(group) || IsFullNode(group);
    }

    /// <summary>
    /// Multicatalogs start from their filtered groups, other catalogs from RootNodes, and only
    /// nodes in the partial-or-full union are kept.
    /// </summary>
    public IList<IBaseGroup> GetRootNodes(IBaseCatalog catalog)
    {
        IEnumerable<IBaseGroup> tmp;
        if (catalog is IMultiCatalog multi)
        {
            tmp = multi.GetFilteredGroups();
        }
        else
        {
            tmp = catalog.RootNodes;
        }

        return tmp.Where(t => _allPartialAndFullNodes.Contains(t)).ToList();
    }

    /// <summary>
    /// Multigroups start from their filtered child groups, other groups from ChildNodes, filtered
    /// by the same union.
    /// </summary>
    public IList<IBaseGroup> GetChildrenNodes(IBaseGroup group)
    {
        if (group is IMultiGroup multiGroup)
        {
            return multiGroup.FilteredGroups.OfType<IBaseGroup>().Where(t => _allPartialAndFullNodes.Contains(t)).ToList();
        }

        return group.ChildNodes.Where(t => _allPartialAndFullNodes.Contains(t)).ToList();
    }

    /// <summary>
    /// Groups from the union that MainObjectsFilter shows come first, followed by their shown
    /// descendants. The list is cached until DetectContent resets it.
    /// </summary>
    public IEnumerable<IBaseGroup> GetAllApplicableNodes()
    {
        if (_allApplicableNodes == null)
        {
            _allApplicableNodes = new List<IBaseGroup>();

            //Необходим в обычном списке, как первые файлы в проводнике. Другие объекты, в родительской выборке, оказываются перемешанными. 
            IBaseGroup[] tmp = _allPartialAndFullNodes.Where(t => _registry.MainObjectsFilter.ShouldBeShown(t)).ToArray();
            _allApplicableNodes.AddRange(tmp);

            IEnumerable<IBaseGroup> childNodes = GetAllChildNodes(tmp).Where(t => _registry.MainObjectsFilter.ShouldBeShown(t));
            _allApplicableNodes.AddRange(childNodes);
        }

        return _allApplicableNodes;
    }

    /// <summary>
    /// One batched fetch of the all-child-nodes role for every parent, flattened to groups.
    /// </summary>
    private IEnumerable<IBaseGroup> GetAllChildNodes(IEnumerable<IBaseGroup> parentNodes)
    {
        return _registry.FetchManyEndRoleObjects(parentNodes, BaseGroupData.RoleAllChildNodes).SelectMany(x => x.Value).OfType<IBaseGroup>();
    }


    /// <summary>
    /// Catalogs subscribe to filtered groups or root nodes. A group that is not full subscribes to
    /// its child groups, plus the ordered filtered items of a multigroup when Elements is set. Full
    /// groups and other objects fall back to the base tree, which shows their complete content.
    /// </summary>
    protected override void SubscribeChildren(TreeElement element, IIdentificable innerObject)
    {
        var publishers = new List<IPublisher>();

        switch (innerObject)
        {
            case IBaseCatalog catalog:
                {
                    switch (catalog)
                    {
                        case IMultiCatalog multiCatalog:
                            publishers.Add(multiCatalog.FilteredGroups);
                            break;

                        default:
                            publishers.Add(catalog.RootNodes);
                            break;
                    }
                }
                element.SubscribeChildren(publishers);
                break;

            case IBaseGroup group:
                if (!IsFullNode(group))
                {
                    switch (group)
                    {
                        case IMultiGroup multiGroup:
                            publishers.Add(multiGroup.FilteredGroups);
                            break;

                        default:
                            publishers.Add(group.ChildNodes);
                            break;
                    }

                    if (Elements)
                    {
                        if (group is IMultiGroup multiGroup)
                        {
                            publishers.Add(multiGroup.FilteredItemsOrdered);
                        }
                    }

                    element.SubscribeChildren(publishers);
                }
                else
                {
                    base.SubscribeChildren(element, innerObject);
                }
                break;

            default:
                base.SubscribeChildren(element, innerObject);
                break;
        }
    }
}
