using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Material;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Material;

/// <inheritdoc cref="ILinkAssortmentsRequest"/>
public class LinkAssortmentsRequest : WebApiRequest, ILinkAssortmentsRequest
{
    /// <inheritdoc/>
    public IIdentifiableObject Material { get; set; }

    /// <inheritdoc/>
    public List<IIdentifiableObject> Assortments { get; set; }

    /// <inheritdoc/>
    public IIdentifiableObject StandardSpecificationsDocument { get; set; }
}
