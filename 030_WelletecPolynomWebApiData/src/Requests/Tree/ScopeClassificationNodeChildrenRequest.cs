/*
 * Extends the scope classification tree query with a parent node object and a StartIndex and
 * EndIndex pair, both of which default to 0 when unset.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class ScopeClassificationNodeChildrenRequest : ScopeClassificationTreeRequest, IScopeClassificationNodeChildrenRequest {
    public IIdentifiableObject ParentNodeObject { get; set; }
    public int StartIndex { get; set; }
    public int EndIndex { get; set; }
}
