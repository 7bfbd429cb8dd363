/*
 * Filter for LinkableEndsTree that matches link definition ends by FullName, the same text the
 * tree displays and subscribes to for them.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Catalogization;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Definitions.TreeView;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Links.TreeView
{ 
    public sealed class LinkableEndsTreeFilter : LinkDefClassificationTreeFilter
    {
        public LinkableEndsTreeFilter(IPropertiesModelRegistry modelRegistry, LinkableEndsTree tree) : base(modelRegistry, tree)
        {
            // Replaces the first ShowMembers member name that the base filter set for link
            // definition end data.
            SupportedTypesWithFilteringMemberNames[LinkDefinitionEndData.RunTimeClass()][TreeFilterOptions.ShowMembers][0] = nameof(ILinkDefinitionEnd.FullName);
        }
    }
}
