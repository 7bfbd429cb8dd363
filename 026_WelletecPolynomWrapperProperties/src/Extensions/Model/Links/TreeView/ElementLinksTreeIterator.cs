/*
 * Supplies the child and parent relations for a virtual tree of element links, taking every
 * candidate object from the dictionaries of the ElementLinksTree it is given. GetChildren descends
 * from the all-standard-references root through link definition ends (or straight to links in
 * list-view mode), references, catalogs, groups and linkable items, sorting most levels by name.
 * Below a link definition end, children are looked up under the nearest definition end above them
 * in the tree, because the same model object can appear under several ends. GetParents answers the
 * reverse question from the model objects' own parent properties, and adds link parents only in
 * list-view mode.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView;

using System;
using System.Collections.Generic;

using System.Linq;

using Welletec.Polynom.Engine.Common.Interfaces;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.ElementFactories;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView;

using TreeElement = Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView.TreeElement;

public class ElementLinksTreeIterator : TreeIterator
{
    private IPropertiesModelRegistry _propertiesModelRegistry;
    /// <summary>
    /// The properties below read this tree on every access instead of caching its options or
    /// dictionaries.
    /// </summary>
    private ElementLinksTree _tree;

    public ElementLinksTreeIterator(IPropertiesModelRegistry propertiesModelRegistry, ElementLinksTree tree)
    {
        this._propertiesModelRegistry = propertiesModelRegistry;
        this._tree = tree;
    }

    private CoreElementLinksTreeOptions TreeOptions => this._tree.Options;
    private Dictionary<ILinkDefinitionEnd, ISet<ILink>> TreeAvailableLinks => this._tree.AvailableLinks;
    private Dictionary<ILinkDefinitionEnd, ISet<IGroup>> TreeAvailableGroups => this._tree.AvailableGroups;
    private Dictionary<ILinkDefinitionEnd, ISet<IReference>> TreeAvailableReferences => this._tree.AvailableReferences;
    private Dictionary<ILinkDefinitionEnd, ISet<ILinkable>> TreeAvailableLinkableItems => this._tree.AvailableLinkableItems;
    private Dictionary<ILinkDefinitionEnd, ISet<ICatalog>> TreeAvailableCatalogs => this._tree.AvailableCatalogs;

    public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
    {
        switch (innerObject)
        {
            case IAllStandardReferences:
                // In list-view mode the root shows links directly. The filter selects whole sets,
                // so if one live link in a set has linked items, every link of that set is added.
                if (TreeOptions.HasFlag(CoreElementLinksTreeOptions.AsListView))
                {
                    children.AddRange(TreeAvailableLinks
                        .Where(t => t.Key.IsAlive && t.Value.Any(link => link.IsAlive && link.LinkedItems.Any()))
                        .SelectMany(pair => pair.Value)
                        .OrderBy(processingLink => processingLink?.Name));
                }
                else
                {
                    // In tree mode the root shows each live definition end that has at least one
                    // live link.
                    children.AddRange(TreeAvailableLinks
                        .Where(t => t.Key.IsAlive && t.Value.Any(link => link.IsAlive))
                        .Select(pair => pair.Key)
                        .OrderBy(linkDefinitionEnd => linkDefinitionEnd.Name));
                }
                break;
            case ILinkDefinitionEnd linkDefinitionEnd:
                if (this.TreeAvailableReferences.TryGetValue(linkDefinitionEnd, out var references))
                {
                    // The property pattern also skips null references. A definition end with no
                    // entry gets no children.
                    var referencesToShow = references
                        .Where(reference => reference is { IsAlive: true })
                        .OrderBy(reference => reference.Name);
                    children.AddRange(referencesToShow);
                }
                break;
            case ILink link:
                // A link's children are every linkable item of its definition end, with no
                // liveness filter and no sorting.
                if (this.TreeAvailableLinkableItems.TryGetValue(link.LinkDefinitionEnd, out var linkableItems))
                    children.AddRange(linkableItems);
                break;
            case IReference reference:
                // The key comes from the tree path rather than the reference, so this element must
                // sit under a link definition end. With none, the key is null and
                // Dictionary.TryGetValue throws ArgumentNullException.
                var referenceRootLinkDefinitionEnd = GetRootLinkDefinitionEnd(treeElement);
                if (this.TreeAvailableCatalogs.TryGetValue(referenceRootLinkDefinitionEnd, out var referenceCatalogs))
                {
                    var catalogsToShow = referenceCatalogs
                        .Where(catalog =>
                            catalog != null &&
                            catalog.IsAlive &&
                            catalog.Reference == reference)
                        .OrderBy(referenceCatalog => referenceCatalog.Name);
                    children.AddRange(catalogsToShow);
                }

                break;
            case ICatalog catalog:
                var catalogRootLinkDefinitionEnd = GetRootLinkDefinitionEnd(treeElement);
                if (this.TreeAvailableGroups.TryGetValue(catalogRootLinkDefinitionEnd, out var catalogGroups))
                {
                    // Only the catalog's top-level groups (no parent group) are shown here. Nested
                    // groups appear under their parent group.
                    var groupsToShow = catalogGroups
                        .Where(group =>
                            group != null &&
                            group.IsAlive &&
                            group.ParentGroup == null &&
                            group.ParentCatalog == catalog)
                        .OrderBy(group => group.Name);
                    children.AddRange(groupsToShow);
                }

                break;
            case IGroup group:
                var groupRootLinkDefinitionEnd = GetRootLinkDefinitionEnd(treeElement);
                if (this.TreeAvailableGroups.TryGetValue(groupRootLinkDefinitionEnd, out var subGroups))
                {
                    // Subgroups are added before linkable items, so a group lists its folders
                    // first.
                    var subGroupsToShow = subGroups
                        .Where(processingGroup =>
                            processingGroup != null &&
                            processingGroup.IsAlive &&
                            processingGroup.ParentGroup == group)
                        .OrderBy(referenceCatalog => referenceCatalog.Name);
                    children.AddRange(subGroupsToShow);
                }

                if (this.TreeAvailableLinkableItems.TryGetValue(groupRootLinkDefinitionEnd, out var groupLinkableItems))
                {
                    // An item belongs to the group when its linked element lists the group among
                    // its parent groups, or when it is an element factory table row owned by the
                    // group. For any other item the null-conditional gives null, and null == true
                    // is false.
                    var linkableItemsToShow = groupLinkableItems
                        .Where(linkableItem =>
                            linkableItem != null &&
                            linkableItem.IsAlive &&
                            (linkableItem.LinkedElement != null &&
                             linkableItem.LinkedElement.ParentGroups.Contains(group) ||
                             (linkableItem as IElementFactoryTableRow)?.OwnerGroup.Equals(group) == true))
                        .OrderBy(element => element.LinkedElement?.Name);
                    children.AddRange(linkableItemsToShow);
                }

                break;
        }
    }

    /// <summary>
    /// Walks up from the element itself, so a definition end element returns itself. For a group
    /// under a catalog under a reference under end X, this returns X; at the root it returns null.
    /// </summary>
    private static ILinkDefinitionEnd GetRootLinkDefinitionEnd(TreeElement element)
    {
        while (true)
        {
            if (element == null) return null;
            if (element.InnerObject is ILinkDefinitionEnd linkDefinitionEnd) return linkDefinitionEnd;
            element = element.Parent;
        }
    }

    /// <summary>
    /// Every link stored under each definition end whose linkable-item set contains the item is
    /// added. In tree mode nothing is added, since there links do not own items.
    /// </summary>
    private void GetParentsFor(ILinkable linkable, List<IIdentificable> parents)
    {
        if (!TreeOptions.HasFlag(CoreElementLinksTreeOptions.AsListView))
            return;
        foreach (var treeAvailableElement in TreeAvailableLinkableItems
                     .Where(treeAvailableElement => treeAvailableElement.Value.Contains(linkable))
                     .ToList())
        {
            if (!TreeAvailableLinks.TryGetValue(treeAvailableElement.Key, out var links)) continue;
            parents.AddRange(links);
        }
    }

    public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
        switch (innerObject)
        {
            // Cases are tested in order, so an object matching several interfaces takes the first
            // one. A cataloged item without a linked element gets no parents.
            case IMultiCatalogedItem catalogedByGroupsItem:
            {
                if (catalogedByGroupsItem.LinkedElement == null)
                    break;
                var parentGroups = catalogedByGroupsItem.LinkedElement.ParentGroups;
                parents.AddRange(parentGroups);
                GetParentsFor(catalogedByGroupsItem, parents);
                break;
            }
            case IElement element:
            {
                parents.AddRange(element.ParentGroups);
                GetParentsFor(element, parents);
                break;
            }
            case IGroup group:
            {
                var parentGroup = group.ParentGroup;
                // A nested group reports only its parent group. Only a top-level group reports its
                // catalog, matching the ParentGroup == null filter in GetChildren.
                if (parentGroup != null)
                {
                    parents.Add(parentGroup);
                    break;
                }

                parents.Add(group.ParentCatalog);
                break;
            }
            case ICatalog catalog:
            {
                parents.Add(catalog.Reference);
                break;
            }
            case IReference reference:
            {
                // A reference can be listed under several definition ends, so each end whose set
                // contains it becomes a parent.
                foreach (var treeAvailableElement in this.TreeAvailableReferences)
                {
                    if (treeAvailableElement.Value.Contains(reference))
                        parents.Add(treeAvailableElement.Key);
                }

                break;
            }
            // Both kinds hang directly under the root: definition ends in tree mode and links in
            // list-view mode.
            case ILinkDefinitionEnd or ILink:
            {
                parents.Add(this._propertiesModelRegistry.StandardReferencesPackageRegistry.AllStandardReferences);
                break;
            }
        }
    }
}
