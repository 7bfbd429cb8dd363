/*
 * Carries version strings for the storage, the product, the server and the web server in one
 * response object; only ServerVersion is declared non-nullable.
 */
namespace Welletec.Polynom.Web.Api.Models
{
    public class AboutResponse
    {
        public string? StorageVersion { get; set; }
        public string? ProductVersion { get; set; }
        public string ServerVersion { get; set; }
        public string? WebServerVersion { get; set; }
    }
}
