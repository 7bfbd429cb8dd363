/*
 * Adds an element id and a link definition end id to the identifier carried by IdentifierRequest;
 * both default to 0.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;

public class LinkTreeNodeRequest : IdentifierRequest, ILinkTreeNodeRequest {
    public int ElementId { get; set; }
    public int LinkDefinitionEndId { get; set; }

}
