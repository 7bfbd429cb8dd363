using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.File;

/// <inheritdoc cref="IReplaceRequest"/>
public class ReplaceRequest : WebApiRequest, IReplaceRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? File { get; set; }

    /// <inheritdoc />
    public string TemporaryFileName { get; set; } = string.Empty;
}
