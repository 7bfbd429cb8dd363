/*
 * Asks for one page of users, with a filter string that defaults to empty.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class AllUsersRequest : WebApiRequest
    {
        public int PageNumber { get; set; }

        public int PageSize { get; set; }

        public string FilterString { get; set; } = "";
    }
}
