using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.TreeView
{
  public partial class ConceptPropertySourceTreeFilter
  {
    public ConceptPropertySourceTreeFilter(IPropertiesModelRegistry registry, ConceptPropertySourceTree tree)
      : base(registry, tree)
    {
      _tree = tree;
      // Concepts and the property sources under them are searchable.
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
          },
          {
            ContractPropertySourceData.RunTimeClass(),
            new Dictionary<TreeFilterOptions, IList<string>>()
            {
              { TreeFilterOptions.Name, new List<string>() { nameof(IContractPropertySourceData.DisplayName) }},
              { TreeFilterOptions.AbsoluteCode, new List<string>() { nameof(IContractPropertySourceData.AbsoluteCode) }}
            }
          }
        };
    }
  }
}
