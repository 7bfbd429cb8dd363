using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class UnlinkElementsFromViewpointRequest : WebApiRequest, IUnlinkElementsFromViewpointRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Viewpoint { get; set; }

    /// <inheritdoc />
    public List<IIdentifiableObject> Elements { get; set; } = [];
}
