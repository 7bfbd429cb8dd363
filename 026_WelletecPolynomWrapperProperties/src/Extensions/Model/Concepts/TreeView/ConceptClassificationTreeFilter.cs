/*
 * Configures filtering for the concept classification tree. Only the concept run-time class is
 * filterable, and each filter option names the single concept member it applies to. The options
 * are offered in the order Name, Description, LocalCode, AbsoluteCode.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  /// <summary>
  /// Фильтр для класса <see cref="ConceptClassificationTree"/>.
  /// </summary>
  public class ConceptClassificationTreeFilter : CoreVirtualTreeFilter
  {
    public ConceptClassificationTreeFilter(IPropertiesModelRegistry registry,
      ConceptClassificationTree tree)
      : base(registry, tree)
    {
      // Keyed by the run-time class of concept data, so objects of any other class have no member
      // names to filter on; for example, LocalCode maps to Code.
      SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>()
        {
          {
            ConceptData.RunTimeClass(),
            new Dictionary<TreeFilterOptions, IList<string>>()
            {
              { TreeFilterOptions.Name, new List<string>() { nameof(IConcept.Name) }},
              { TreeFilterOptions.LocalCode, new List<string>() { nameof(IConcept.Code) }},
              { TreeFilterOptions.AbsoluteCode, new List<string>() { nameof(IConcept.AbsoluteCode) }},
              { TreeFilterOptions.Description, new List<string>() { nameof(IConcept.Description) }}
            }
          }
        };
    }

    public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

    /// <summary>
    /// Builds a new list on every call, so a caller can change it without affecting later calls.
    /// </summary>
    public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() => new List<TreeFilterOptions>()
      {
        TreeFilterOptions.Name,
        TreeFilterOptions.Description,
        TreeFilterOptions.LocalCode,
        TreeFilterOptions.AbsoluteCode,
      };
  }
}
