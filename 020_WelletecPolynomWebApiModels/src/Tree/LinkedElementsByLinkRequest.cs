/*
 * Requests a page of elements for one link id, filtered by a string that defaults to empty.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class LinkedElementsByLinkRequest : WebApiRequest
    { 
        public int LinkId { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string FilterString { get; set; } = "";
    }
}
