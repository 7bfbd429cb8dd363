using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.File;

/// <inheritdoc cref="IAddToDocumentRequest"/>
public class AddToDocumentRequest : IdentifierRequest, IAddToDocumentRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? Document { get; set; }

    /// <inheritdoc />
    public string FileName { get; set; } = string.Empty;

    /// <inheritdoc />
    public string TemporaryFileName { get; set; } = string.Empty;

    /// <inheritdoc />
    public DateTime CreationDate { get; set; }

    /// <inheritdoc />
    public DateTime ModificationDate { get; set; }
}
