using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Request model that adds a nullable storage id string to the `WebApiRequest` base.
    /// </summary>
    public class RecreateBlankRequest : WebApiRequest, IRecreateBlankRequest
    {
        public string? StorageId { get; set; }
    }
}
