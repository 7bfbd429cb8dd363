using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.File;

/// <inheritdoc cref="IRenameFileRequest"/>
public class RenameFileRequest : WebApiRequest, IRenameFileRequest
{
    /// <inheritdoc />
    public IIdentifiableObject? File { get; set; }

    /// <inheritdoc />
    public string FileName { get; set; } = string.Empty;
}
