/*
 * Paged request for restricted lists that adds only a text filter to the paging inherited from
 * PaginatedRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class GetAllRestrictedListRequest : PaginatedRequest, IGetAllRestrictedListRequest
    {
        public string FilterString { get; set; }
    }
}
