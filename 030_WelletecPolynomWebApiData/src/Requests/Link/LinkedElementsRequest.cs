using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Link;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Link;

/// <inheritdoc />
public class LinkedElementsRequest : ILinkedElementsRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Element { get; set; }

    /// <inheritdoc />
    public IIdentifiableObject? LinkDefinitionEnd { get; set; }
}
