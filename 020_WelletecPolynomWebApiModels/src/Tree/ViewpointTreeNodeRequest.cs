/*
 * Names a viewpoint tree node, created empty by default, together with a page number and size and
 * a filter string that defaults to empty.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tree
{
    public class ViewpointTreeNodeRequest : WebApiRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public IdentifiableObjectRequest NodeObject { get; set; } = new IdentifiableObjectRequest();

        public string FilterString { get; set; } = "";
    }
}
