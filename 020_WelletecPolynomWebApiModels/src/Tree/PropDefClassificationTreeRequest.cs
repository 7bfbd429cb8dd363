/*
 * Holds the options, paging and filter settings for the PropDef classification tree.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using PropDefClassificationTreeOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.PropDefClassificationTreeOptions;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class PropDefClassificationTreeRequest: WebApiRequest
    { 
        /// <summary>
        /// Its type comes from the interfaces enum namespace through the alias above, not from the
        /// tree data namespace. With no initializer, it starts at the enum's zero value.
        /// </summary>
        public PropDefClassificationTreeOptions Options { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
    }
}
