/*
 * Narrows a property definition classification tree query to one node and inherits the options,
 * paging and filter settings of the tree request.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class PropDefClassificationTreeNodeChildrenRequest : PropDefClassificationTreeRequest, IPropDefClassificationTreeNodeChildrenRequest {
    public IIdentifiableObject NodeObject { get; set; }
}
