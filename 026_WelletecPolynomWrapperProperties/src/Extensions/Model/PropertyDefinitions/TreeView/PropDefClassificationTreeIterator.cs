/*
 * Narrows the definition-tree traversal to the tree's allowed property types. When the
 * ShowTablePropertyDefinitionColumns option is set, it makes table columns children of their table
 * definition and the table definition a parent of each column, so downward and upward navigation
 * agree.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.PropertyDefinitions.TreeView;

using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TableProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

using System.Collections.Generic;
using System.Linq;

internal class PropDefClassificationTreeIterator : DefinitionTreeIterator
{
    private readonly PropDefClassificationTree _tree;

    public PropDefClassificationTreeIterator(PropDefClassificationTree tree)
        : base(tree)
    {
        _tree = tree;
    }

    /// <summary>
    /// Lets the base fill children first, then prunes the list. Removals are collected with ToList
    /// beforehand, because removing from the list while enumerating it would throw. Columns are
    /// added afterwards with their own filter on each column's property definition type.
    /// </summary>
    public override void GetChildren(TreeElement treeElement, IIdentificable innerObject, List<IIdentificable> children)
    {
        base.GetChildren(treeElement, innerObject, children);

        var propertyDefinitionsToRemove = children.OfType<IPropertyDefinition>()
            .Where(definition => !_tree.AllowedModelPropertyTypes.Contains(definition.Type)).ToList();

        foreach (var propertyDefinition in propertyDefinitionsToRemove)
        {
            children.Remove(propertyDefinition);
        }

        if (_tree.Options.HasFlag(PropDefClassificationTreeOptions.ShowTablePropertyDefinitionColumns)
            && innerObject is ITablePropertyDefinition tablePropertyDefinition)
        {
            children.AddRange(
                tablePropertyDefinition.Columns.Where(
                    column => _tree.AllowedModelPropertyTypes.Contains(column.GetPropertyDefinition().Type)));
        }
    }

    /// <summary>
    /// Mirrors the column branch of GetChildren: the table definition is appended after the base
    /// parents, and only under the same option.
    /// </summary>
    public override void GetParents(IIdentificable innerObject, List<IIdentificable> parents)
    {
        base.GetParents(innerObject, parents);

        if ((_tree.Options.HasFlag(PropDefClassificationTreeOptions.ShowTablePropertyDefinitionColumns))
            && innerObject is ITablePropertyDefinitionColumn propertyDefinition)
        {
            parents.Add(propertyDefinition.TablePropertyDefinition);
        }
    }
}
