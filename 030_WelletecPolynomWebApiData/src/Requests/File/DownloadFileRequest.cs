using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.File;

namespace Welletec.Polynom.Web.Api.Data.Requests.File;

/// <inheritdoc cref="IDownloadFileRequest"/>
public class DownloadFileRequest : IDownloadFileRequest
{
    /// <inheritdoc />
    public string FileName { get; set; } = string.Empty;
}
