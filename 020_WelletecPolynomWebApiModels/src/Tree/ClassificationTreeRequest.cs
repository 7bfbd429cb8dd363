/*
 * Holds the options and filter settings shared by the classification tree requests.
 */
using Welletec.Polynom.Web.Api.Data.Tree;
using Welletec.Polynom.Web.Api.Models.Common;
using TreeFilterOptions = Welletec.Polynom.Web.Api.Data.Interfaces.Enums.TreeFilterOptions;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ClassificationTreeRequest : WebApiRequest
    {
        /// <summary>
        /// The default combines four flags with bitwise OR: show root, allow object creation, show
        /// counter and multiple select. Assigning a new value replaces the whole set.
        /// </summary>
        public ClassificationTreeOptions Options { get; set; } = ClassificationTreeOptions.ShowRoot
                | ClassificationTreeOptions.AbleToCreateObjects
                | ClassificationTreeOptions.ShowCounter
                | ClassificationTreeOptions.MultipleSelect;

        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        public string FilterString { get; set; } = "";

        public TreeFilterOptions FilterOptions { get; set; } = TreeFilterOptions.Name;
    }
}
