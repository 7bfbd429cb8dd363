/*
 * Requests a page of linked elements for one element id, with a filter string that defaults to
 * empty.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkedElementsListViewRequest : WebApiRequest
    {
        public int ElementId { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string FilterString { get; set; } = "";
    }
}
