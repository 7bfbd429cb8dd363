/*
 * Data holder reporting four version strings, for storage, product, server and web server.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;

namespace Welletec.Polynom.Web.Api.Data.Models.Common;

public class AboutResponse : IAboutResponse
{
    /// <summary>
    /// All four strings stay null until assigned.
    /// </summary>
    public string StorageVersion { get; set; }

    public string ProductVersion { get; set; }

    public string ServerVersion { get; set; }

    public string WebServerVersion { get; set; }
}
