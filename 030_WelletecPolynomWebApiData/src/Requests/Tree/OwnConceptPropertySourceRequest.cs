/*
 * Carries one identifiable object plus a page number and size; it has no filter string, and the
 * paging ints default to 0 when unset.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class OwnConceptPropertySourceRequest : WebApiRequest, IOwnConceptPropertySourceRequest {
    public IIdentifiableObject Identifier { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
}
