using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.File;

/// <inheritdoc cref="IAddToTicketRequest"/>
public class AddToTicketRequest : IdentifierRequest, IAddToTicketRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Ticket { get; set; }

    /// <inheritdoc />
    public string FileName { get; set; } = string.Empty;

    /// <inheritdoc />
    public string TemporaryFileName { get; set; } = string.Empty;
}
