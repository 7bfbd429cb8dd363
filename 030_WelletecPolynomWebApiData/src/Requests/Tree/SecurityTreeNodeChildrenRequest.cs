/*
 * Adds a parent node object to the security tree query and reuses its paging, filter string and
 * filter options.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class SecurityTreeNodeChildrenRequest : SecurityTreeRequest, ISecurityTreeNodeChildrenRequest {
    public IIdentifiableObject ParentNodeObject { get; set; }
}
