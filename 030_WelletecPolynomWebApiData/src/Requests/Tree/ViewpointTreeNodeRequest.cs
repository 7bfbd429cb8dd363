/*
 * Asks about one viewpoint tree node with paging and a filter string that starts empty; unlike
 * MeasureTreeRequest and SecurityTreeRequest, it has no FilterOptions property.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tree;
public class ViewpointTreeNodeRequest : WebApiRequest, IViewpointTreeNodeRequest {
    public IIdentifiableObject NodeObject { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public string FilterString { get; set; } = "";

}
