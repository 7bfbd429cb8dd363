using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkInstance;

/// <inheritdoc />
public class GetDetailedInfoRequest : WebApiRequest, IGetDetailedInfoRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? LinkableSource { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? LinkableDestination { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }
}
