using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Viewpoint;

/// <summary>
/// Named by the data service interfaces; no model of it stands in the tree.
/// </summary>
public interface IUpdateViewpointGroupRequest : IWebApiRequest
{
}
