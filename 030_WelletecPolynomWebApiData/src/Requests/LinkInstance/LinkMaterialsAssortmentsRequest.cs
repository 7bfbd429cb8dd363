using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.LinkInstance;

/// <inheritdoc cref="ILinkMaterialsAssortmentsRequest"/>
public class LinkMaterialsAssortmentsRequest : LinkElementsRequest, ILinkMaterialsAssortmentsRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Document { get; set; }
}
