/*
 * Filter for the appointing tree that offers nothing to filter: no supported types and no filter
 * options.
 */
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts.Appointing.TreeView
{
    public class AppointingTreeFilter : CoreVirtualTreeFilter
    {
        public AppointingTreeFilter(IPropertiesModelRegistry modelRegistry, AppointingTree tree) : base(modelRegistry, tree)
        {
            // The map is created once and stays empty, so no runtime class has filterable members
            // in this tree.
            SupportedTypesWithFilteringMemberNames = new Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>>();
        }

        public override Dictionary<IRunTimeClass, Dictionary<TreeFilterOptions, IList<string>>> SupportedTypesWithFilteringMemberNames { get; }

        public override IReadOnlyList<TreeFilterOptions> GetAvailableTreeFilterOptions()
        {
            // A new empty list on each call means no filter options are ever offered.
            return new List<TreeFilterOptions>();
        }
    }
}
