/*
 * Holds only a list of scopes, which starts empty; unlike ScopeClassificationNodeRequest, it has
 * no WebApiRequest base.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class ScopeClassificationFilterItemsRequest : IScopeClassificationFilterItemsRequest {
    public List<IScopeData> Scopes { get; set; } = [];
}
