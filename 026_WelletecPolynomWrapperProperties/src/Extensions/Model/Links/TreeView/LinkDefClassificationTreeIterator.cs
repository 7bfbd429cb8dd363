/*
 * Walks the link-definition classification tree for the virtual tree view. GetChildren expands a
 * catalog into its visible root groups. It expands a group into its visible subgroups plus, when
 * the tree's Definitions flag is set, its visible link definitions. It expands a definition into
 * its visible ends when ShowLinkDefinitionEnds is on. GetParents goes the other way: from end to
 * definition, from definition to owner group, and from group to parent group or catalog, adding
 * nothing for a hidden object. Visibility and both switches come from the tree passed in.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView;

using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Entity;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

internal class LinkDefClassificationTreeIterator(LinkDefClassificationTree tree) : DefinitionTreeIterator(tree)
{
 private readonly LinkDefClassificationTree _tree = tree;

 public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
 {
  if (innerObject is IDefinitionCatalog definitionCatalog)
  {
   // Only group nodes are taken from the catalog roots. Ordering by "not Transient" puts transient
   // groups first, since false sorts before true, and then orders by name.
   children.AddRange(definitionCatalog.RootNodes
    .OfType<IDefinitionGroup>()
    .Where(item => _tree.IsVisible(item))
    .OrderBy(node => node.StorageType != CoreObjectStorageType.Transient)
    .ThenBy(node => node.Name));
   return;
  }

  if (innerObject is IDefinitionGroup definitionGroup)
  {
   children.AddRange(definitionGroup.ChildNodes
    .OfType<IDefinitionGroup>()
    .Where(item => _tree.IsVisible(item))
    .OrderBy(node => node.StorageType != CoreObjectStorageType.Transient)
    .ThenBy(node => node.Name));

   // Definitions are added after all subgroups and sorted the same way.
   if (_tree.Definitions)
   {
    var linkDefinitions = definitionGroup.Definitions.OfType<ILinkDefinition>()
     .Where(item => _tree.IsVisible(item));

    children.AddRange(linkDefinitions
     .OrderBy(node => node.StorageType != CoreObjectStorageType.Transient)
     .ThenBy(definition => definition.Name));
   }

   return;
  }

  // Ends are kept in their stored order, not sorted.
  if (innerObject is ILinkDefinition linkDefinition && _tree.ShowLinkDefinitionEnds)
  {
   children.AddRange(linkDefinition.LinkDefinitionEnds.Where(item => _tree.IsVisible(item)));
  }
 }

 /// <summary>
 /// The checks are not exclusive, so an object matching more than one interface gets a parent from
 /// each check.
 /// </summary>
 public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
 {
  if (innerObject is IDefinitionGroup definitionGroup)
  {
   GetDefinitionCatalogNodeParents(definitionGroup, parents);
  }

  if (innerObject is ILinkDefinition linkDefinition)
  {
   GetLinkDefinitionParents(linkDefinition, parents);
  }

  if (innerObject is ILinkDefinitionEnd linkDefinitionEnd)
  {
   GetLinkDefinitionEndParents(linkDefinitionEnd, parents);
  }
 }

 private void GetDefinitionCatalogNodeParents(IDefinitionGroup definitionGroup, List<IIdentificable> result)
 {
  if (!_tree.IsVisible(definitionGroup))
  {
   return;
  }

  // A group with no parent group is a root, and its parent is the catalog.
  var parentGroup = definitionGroup.BaseParentGroup;
  if (parentGroup is not null)
  {
   result.Add(parentGroup);
   return;
  }

  result.Add(definitionGroup.DefinitionCatalog);
 }

 private void GetLinkDefinitionParents(ILinkDefinition linkDefinition, List<IIdentificable> result)
 {
  if (!_tree.IsVisible(linkDefinition))
  {
   return;
  }

  result.Add(linkDefinition.OwnerGroup);
 }

 private void GetLinkDefinitionEndParents(ILinkDefinitionEnd linkDefinitionEnd, List<IIdentificable> result)
 {
  if (!_tree.IsVisible(linkDefinitionEnd))
  {
   return;
  }

  // When the tree switch hides ends, an end reports no parent, matching GetChildren, which then
  // lists no ends.
  if (!_tree.ShowLinkDefinitionEnds)
  {
   return;
  }

  result.Add(linkDefinitionEnd.Definition);
 }
}
