using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Element;

/// <inheritdoc />
public class CreateElementCatalogRequest : ICreateElementCatalogRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Reference { get; set; }

    /// <inheritdoc />
    public string? Name { get; set; }
}
