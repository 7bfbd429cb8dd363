/*
 * Identifies one link-scope node by an element id, an object id and the object's
 * IdentifiableObjectType; the two ints default to 0 when unset.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;

public class LinkScopesNodeRequest : WebApiRequest, ILinkScopesNodeRequest {
    public int ElementId { get; set; }
    public int ObjectId { get; set; }
    public IdentifiableObjectType TypeId { get; set; }
}
