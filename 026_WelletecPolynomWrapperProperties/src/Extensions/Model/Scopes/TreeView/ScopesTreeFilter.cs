/*
 * Configures tree filtering for the scope tree: for each supported runtime class it records which
 * member names are searched under each filter option, and it reports the four options a user can
 * pick. The map is built once in the constructor and read through the overridden
 * SupportedTypesWithFilteringMemberNames property.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes.TreeView;

public class ScopesTreeFilter : CoreVirtualTreeFilter
{
    public ScopesTreeFilter(IPropertiesModelRegistry modelRegistry, ScopeTree tree) : base(modelRegistry, tree)
    {
        // Keys are runtime classes, and each value maps a filter option to the member names
        // checked for it. nameof yields only the simple member name, so
        // nameof(ElementData.Description) is just "Description" for every type it is used on. Only
        // ConceptData has Code and AbsoluteCode entries, and MultiCatalogedItemData supports only
        // Name.
        SupportedTypesWithFilteringMemberNames = new()
        {
            {
                ElementData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {nameof(ElementData.Name)}},
                    {TreeFilterOptions.Description, new List<string> {nameof(ElementData.Description)}}
                }
            },
            {
                MultiCatalogedItemData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {"Name"}}
                }
            },
            {
                ReferenceData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {nameof(ReferenceData.Name)}},
                    {TreeFilterOptions.Description, new List<string> {nameof(ElementData.Description)}}
                }
            },
            {
                CatalogData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {nameof(CatalogData.Name)}},
                    {TreeFilterOptions.Description, new List<string> {nameof(ElementData.Description)}}
                }
            },
            {
                GroupData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {nameof(GroupData.Name)}},
                    {TreeFilterOptions.Description, new List<string> {nameof(ElementData.Description)}}
                }
            },
            {
                ConceptData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {TreeFilterOptions.Name, new List<string> {nameof(ConceptData.Name)}},
                    {TreeFilterOptions.Code, new List<string> {nameof(ConceptData.Code)}},
                    {TreeFilterOptions.AbsoluteCode, new List<string> {nameof(ConceptData.AbsoluteCode)}},
                    {TreeFilterOptions.Description, new List<string> {nameof(ElementData.Description)}}
                }
            }
        };
    }

    /// <summary>
    /// Getter-only and assigned in the constructor, so the map instance stays the same for the
    /// filter's lifetime, though its contents can still be changed.
    /// </summary>
    public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

    /// <summary>
    /// Builds a new list on each call, so callers may change it freely. Code and AbsoluteCode are
    /// offered for all types, but only ConceptData entries map them to members.
    /// </summary>
    public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
    {
        return new List<TreeFilterOptions>
        {
            TreeFilterOptions.Name,
            TreeFilterOptions.Description,
            TreeFilterOptions.Code,
            TreeFilterOptions.AbsoluteCode
        };
    }
}
