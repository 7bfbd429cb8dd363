/*
 * Walks a LinkableEndsTree using only the groups and ends that the tree precomputed. The catalog
 * lists top-level available groups. Each group lists its available subgroups and then the
 * available ends of link definitions it owns. GetParents answers the reverse question for the same
 * objects. Link definitions never appear as nodes here; ends hang directly under their owner
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.BOSimpleProvider;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{
    internal class LinkableEndsTreeIterator : LinkDefClassificationTreeIterator
    {
        private readonly LinkableEndsTree _tree;
        public LinkableEndsTreeIterator(LinkableEndsTree tree) : base(tree)
        {
            _tree = tree;
        }

        /// <summary>
        /// Возвращает потомков от родителя в дереве.
        /// </summary>
        public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
        {
            switch (innerObject)
            {
                case ILinkDefCatalog _: //каталог 
                    // Top-level groups are those with no BaseParentGroup, listed by Name.
                    children.AddRange(_tree.AvailableNodes.Where(item => item.BaseParentGroup == null).OrderBy(item => item.Name));
                    break;
                case IDefinitionGroup catalogNode:
                    // Subgroups come first, then ends, each sorted on its own key.
                    children.AddRange(_tree.AvailableNodes.Where(item => item.BaseParentGroup == catalogNode).OrderBy(item => item.Name));
                    // Ends with no definition are skipped here, and GetParents gives them
                    // no parent.
                    children.AddRange(_tree.AvailableLinkDefinitionEnds.Where(end => end.Definition?.OwnerGroup == catalogNode).OrderBy(item => item.FullName));
                    break;
            }
        }

        public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
        {
            // Only groups and ends the tree made available get a parent; any other object gets
            // none, matching GetChildren, which never lists them.
            if (innerObject is IDefinitionGroup element && _tree.AvailableNodes.Contains(element))
            {
                var parentCatalogNode = element.BaseParentGroup;
                if (parentCatalogNode != null)
                {
                    parents.Add(parentCatalogNode);
                }
                else
                {
                    // A top-level group's parent is its DefinitionCatalog, the reverse of the
                    // catalog case in GetChildren.
                    parents.Add(element.DefinitionCatalog);
                }
            }
            if (innerObject is ILinkDefinitionEnd linkDefEnd && linkDefEnd.Definition != null && _tree.AvailableLinkDefinitionEnds.Contains(linkDefEnd))
                parents.Add(linkDefEnd.Definition.OwnerGroup);
        }
    }
}
