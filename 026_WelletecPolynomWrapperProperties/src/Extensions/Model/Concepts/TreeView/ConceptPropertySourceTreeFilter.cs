/*
 * Narrows the property source tree's filter results by property definition type. Both class
 * lookups take the base result and drop each contract property source whose definition type is not
 * in the tree's allowed set. Other objects pass through unchanged. The available filter options
 * are Name, Description, LocalCode and AbsoluteCode.
 */
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Contracts;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using System.Collections.Generic;
using System.Linq;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  /// <summary>
  /// Фильтр для класса <see cref="ConceptPropertySourceTree"/>.
  /// </summary>
  public partial class ConceptPropertySourceTreeFilter : CoreVirtualTreeFilter
  {
    private ConceptPropertySourceTree _tree;

    public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

    public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() => new List<TreeFilterOptions>()
      {
        TreeFilterOptions.Name,
        TreeFilterOptions.Description,
        TreeFilterOptions.LocalCode,
        TreeFilterOptions.AbsoluteCode
      };

    protected override IList<IModelObject> GetObjectsByClass(IRunTimeClass @class)
    {
      // Both overloads apply the same type check, so lookups with or without identifiers are
      // filtered the same way.
      IList<IModelObject> allObjects = base.GetObjectsByClass(@class);
      return GetFilteredByTypes(allObjects);
    }

    protected override IList<IModelObject> GetObjectsByClass(
      IRunTimeClass @class,
      IEnumerable<CoreObjectIdentifier> itemsIdentifiers)
    {
      IList<IModelObject> allObjects = base.GetObjectsByClass(@class, itemsIdentifiers);
      return GetFilteredByTypes(allObjects);
    }

    private IList<IModelObject> GetFilteredByTypes(IList<IModelObject> allObjects)
    {
      // ToHashSet collects the matches before removal starts, so the list is not changed while the
      // LINQ query is still enumerating it. The base result list is then changed in place and
      // returned.
      foreach (IContractPropertySource source in allObjects
        .OfType<IContractPropertySource>()
        .Where(source => !_tree.AllowedModelPropertyTypes.Contains(source.GetPropertyDefinition().Type))
        .ToHashSet())
      {
        allObjects.Remove(source);
      }

      return allObjects;
    }
  }
}
