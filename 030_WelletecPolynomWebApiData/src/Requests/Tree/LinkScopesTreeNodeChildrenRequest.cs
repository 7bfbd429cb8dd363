/*
 * Extends LinkScopesTreeRequest with a node object and declares its own PageNumber and PageSize
 * with the base's names, so a base-typed reference reads the base properties instead.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class LinkScopesTreeNodeChildrenRequest : LinkScopesTreeRequest, ILinkScopesTreeNodeChildrenRequest {
    public IIdentifiableObject NodeObject { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }
}
