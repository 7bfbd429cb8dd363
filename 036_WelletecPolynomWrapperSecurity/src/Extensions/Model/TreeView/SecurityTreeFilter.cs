/*
 * Declares which node types of the security tree can be filtered, and how: department and position
 * data, both matched by identity on their Name member. The table is keyed by runtime class, then
 * by filter option, and lists the member names to match; ByIdentities is the only option offered.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.TreeView;
/// <inheritdoc/>
public class SecurityTreeFilter : CoreVirtualTreeFilter
{
    /// <inheritdoc />
    public SecurityTreeFilter(ISecurityModelRegistry modelRegistry, SecurityTree tree) : base(modelRegistry, tree)
    {
        // Assigned in the constructor body, so it is still null while the base constructor runs.
        // Example: filtering a position node ByIdentities compares against its Name.
        SupportedTypesWithFilteringMemberNames = new()
        {
            {
                DepartmentData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {
                        TreeFilterOptions.ByIdentities,
                        new List<string>
                        {
                            nameof(IDepartment.Name)
                        }
                    }
                }
            },
            {
                PositionData.RunTimeClass(),
                new Dictionary<TreeFilterOptions, IList<string>>
                {
                    {
                        TreeFilterOptions.ByIdentities,
                        new List<string>
                        {
                            nameof(IPosition.Name)
                        }
                    }
                }
            }
        };
    }

    /// <inheritdoc />
    public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

    /// <inheritdoc />
    public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions() => new List<TreeFilterOptions>()
    {
        TreeFilterOptions.ByIdentities
    };
}
