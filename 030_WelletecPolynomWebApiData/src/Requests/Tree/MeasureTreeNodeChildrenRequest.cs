/*
 * Adds a node object to the measure tree query and reuses its paging and filter fields.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class MeasureTreeNodeChildrenRequest : MeasureTreeRequest, IMeasureTreeNodeChildrenRequest {
    public IIdentifiableObject NodeObject { get; set; }
}
