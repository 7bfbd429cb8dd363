/*
 * Carries optional scope objects plus the filter and option settings for the link scope elements
 * tree.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkScopeElementsTreeRequest : WebApiRequest
    {
        public List<IdentifiableObject>? Scopes { get; set; }

        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;

        /// <summary>
        /// Uses the same four-flag default as ClassificationTreeRequest, combined with bitwise OR.
        /// The two defaults are written separately, so a change to one is not picked up by the
        /// other.
        /// </summary>
        public ClassificationTreeOptions Options { get; set; } = ClassificationTreeOptions.ShowRoot
                | ClassificationTreeOptions.AbleToCreateObjects
                | ClassificationTreeOptions.ShowCounter
                | ClassificationTreeOptions.MultipleSelect;
    }
}
