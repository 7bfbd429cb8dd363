/*
 * Walks a scope classification tree for the virtual tree view and answers which children and which
 * parent each node has. Levels run from the all-standard-references root to references, catalogs
 * and groups, then to elements, documents or viewpoints; at each step only objects the scope tree
 * includes are shown. The base ClassificationTreeIterator expands full nodes, while partial nodes
 * list only their selected subgroups and items. Both methods append to the caller's list and add
 * nothing for object kinds they do not handle.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Presentation;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Viewpoints;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.StandardReferences.TreeView
{
    internal class ScopeClassificationTreeIterator : ClassificationTreeIterator
    {
        /// <summary>
        /// The scope tree, held again with its concrete type so that its scope queries and flags
        /// are reachable.
        /// </summary>
        private ScopeClassificationTree wd;

        public ScopeClassificationTreeIterator(ScopeClassificationTree tree, IPropertiesModelRegistry registry)
            : base(tree, registry)
        {
            wd = tree;
        }

        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            if (innerObject is IAllStandardReferences)
            {
                // References that are no longer alive are skipped, and the rest are sorted by
                // name.
                children.AddRange(wd.AllReferences.Where(node => node.IsAlive).OrderBy(item => item.Name));
                return;
            }

            if (innerObject is IReference reference)
            {
                // Catalogs that do not implement IAbleToHaveName get a null sort key and so come
                // first.
                children.AddRange(wd.GetCatalogs(reference).Where(node => node.IsAlive).OrderBy(item => (item as IAbleToHaveName)?.Name));
                return;
            }

            if (innerObject is IBaseCatalog baseCatalog)
            {
                var rootNodes = wd.GetRootNodes(baseCatalog);
                children.AddRange(rootNodes.Where(t => t.IsAlive).OrderBy(t => t.Name));
                return;
            }

            if (innerObject is IBaseGroup baseGroup)
            {
                // A full node is in scope with all its content, so the base iterator's normal
                // expansion applies.
                if (wd.IsFullNode(baseGroup))
                {
                    base.GetChildren(treeElement, innerObject, children);
                    return;
                }

                // For a partial node, subgroups come first, then elements or documents, then
                // viewpoints; each block is sorted by name on its own rather than merged.
                children.AddRange(wd.GetChildrenNodes(baseGroup).OrderBy(item => item.Name));
                // Elements are listed only under IGroup nodes and documents only under
                // IDocumentGroup nodes, and each only when the tree's matching flag is on.
                var needListElements = wd.Elements && baseGroup is IGroup;
                var needListDocuments = wd.Documents && baseGroup is IDocumentGroup;
                if (needListElements || needListDocuments)
                {
                    var needItems = wd.GetPartialGroupClassificationItems(baseGroup);
                    children.AddRange(needItems.OrderBy(t => t.Name));
                }

                if (wd.Viewpoints)
                {
                    if (baseGroup is IViewpointGroup viewpointGroup)
                    {
                        // Only viewpoints that the tree counts among its property owner items are
                        // shown.
                        var items = viewpointGroup.Viewpoints.Where(viewpoint => wd.PropertyOwnerItems.Contains(viewpoint));
                        children.AddRange(items.OrderBy(t => t.Name));
                    }
                }
            }
        }

        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            if (innerObject is IReference)
            {
                // A reference outside the scope gets no parent.
                if (wd.AllReferences.Contains(innerObject))
                    parents.Add(Registry.StandardReferencesPackageRegistry.AllStandardReferences);
            }
            else if (innerObject is IBaseCatalog baseCatalog)
            {
                if (!wd.AllCatalogs.Contains(innerObject)) return;
                // Only multi-catalogs and viewpoint catalogs know their reference, so any other
                // catalog kind gets no parent.
                var reference = baseCatalog switch
                {
                    IMultiCatalog multiCatalog => multiCatalog.Reference,
                    IViewpointCatalog viewpointCatalog => viewpointCatalog.Reference,
                    _ => null
                };
                if (reference != null) parents.Add(reference);
            }
            else if (innerObject is IBaseGroup baseGroup)
            {
                // A group that is not a tree node gets no parent.
                if (wd.IsTreeNode(baseGroup))
                {
                    var parentNode = baseGroup switch
                    {
                        IMultiGroup multiGroup => (IIdentificable)multiGroup.ParentGroup,
                        IViewpointGroup viewpointGroup => viewpointGroup.ParentGroup,
                        _ => null
                    };
                    // A group without a parent group is a root node, so its catalog becomes the
                    // parent.
                    if (parentNode != null)
                    {
                        parents.Add(parentNode);
                    }
                    else
                    {
                        var parentCatalog = baseGroup switch
                        {
                            IMultiGroup multiGroup => (IIdentificable)multiGroup.ParentCatalog,
                            IViewpointGroup viewpointGroup => viewpointGroup.ParentCatalog,
                            _ => null
                        };
                        if (parentCatalog != null)
                            parents.Add(parentCatalog);
                    }
                }
            }
            else if (innerObject is IPropertyOwner propertyOwner)
            {
                // When element or document listing is on, a group property owner returns inside
                // this block, so the viewpoint branch below is never reached for it.
                if (wd.Elements || wd.Documents)
                {
                    if (propertyOwner is IGroupPropertyOwner groupPropertyOwner)
                    {
                        // An owner can sit in several groups, and each IGroup among them that is a
                        // tree node becomes a parent, so the same object can appear under several
                        // nodes.
                        foreach (var parent in groupPropertyOwner.ParentGroups.OfType<IGroup>())
                        {
                            if (!wd.IsTreeNode(parent)) continue;
                            parents.Add(parent);
                        }
                        return;
                    }
                }

                if (wd.Viewpoints)
                {
                    if (propertyOwner is IViewpoint viewpoint)
                    {
                        // A viewpoint's only possible parent is its owner group, and only when
                        // that group is a tree node.
                        if (!wd.IsTreeNode(viewpoint.OwnerGroup)) return;
                        parents.Add(viewpoint.OwnerGroup);
                    }
                }
            }
        }
    }
}
