/*
 * Paged request for restricted lists by user; like the get-all request, it adds only a
 * FilterString to the paging inherited from PaginatedRequest.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists
{
    public class GetByUserRestrictedListRequest : PaginatedRequest, IGetByUserRestrictedListRequest
    {
        public string FilterString { get; set; }
    }
}
