/*
 * Holds a query string plus page number and size; Query has no initializer, so a new instance
 * holds null there until it is set.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class SearchRequest : WebApiRequest
    {
        public string Query { get; set; }

        public int PageNumber { get; set; }

        public int PageSize { get; set; }
    }
}
