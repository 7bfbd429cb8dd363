/*
 * Tells the classification tree's filter which members to search for each node type, and which
 * filter options to offer. The constructor maps the runtime classes of link definition ends, link
 * definitions and link definition groups to member names per option. Groups have entries only for
 * Name and Description.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView;

using System.Collections.Generic;

using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

public class LinkDefClassificationTreeFilter : CoreVirtualTreeFilter
{
 public LinkDefClassificationTreeFilter(IPropertiesModelRegistry modelRegistry, LinkDefClassificationTree tree)
  : base(modelRegistry, tree)
 {
  // For the Name option, ends are matched by ShortName, while definitions and groups are matched
  // by Name.
  SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>
  {
   {
    LinkDefinitionEndData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
    {
     { TreeFilterOptions.Name, ["ShortName"] },
     { TreeFilterOptions.Code, ["Code"] },
     { TreeFilterOptions.AbsCode, ["AbsoluteCode"] },
     { TreeFilterOptions.Description, ["Description"] },
    }
   },
   {
    LinkDefinitionData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
    {
     { TreeFilterOptions.Name, ["Name"] },
     { TreeFilterOptions.Code, ["Code"] },
     { TreeFilterOptions.AbsCode, ["AbsoluteCode"] },
     { TreeFilterOptions.Description, ["Description"] },
    }
   },
   {
    LinkDefGroupData.RunTimeClass(), new Dictionary<TreeFilterOptions, IList<string>>
    {
     { TreeFilterOptions.Name, ["Name"] },
     { TreeFilterOptions.Description, ["Description"] },
    }
   }
  };
 }

 /// <summary>
 /// Get-only, so it can be assigned only in the constructor.
 /// </summary>
 public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

 /// <summary>
 /// Returns a new list on each call; Code and AbsCode are offered even though groups have no
 /// members mapped for them.
 /// </summary>
 public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
 {
  return new List<TreeFilterOptions>
  {
   TreeFilterOptions.Name,
   TreeFilterOptions.Description,
   TreeFilterOptions.Code,
   TreeFilterOptions.AbsCode
  };
 }
}
