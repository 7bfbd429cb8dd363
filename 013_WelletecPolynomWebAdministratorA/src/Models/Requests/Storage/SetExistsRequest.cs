using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Request model that adds a nullable storage id and a nullable initial catalog, both strings,
    /// to `WebApiRequest`.
    /// </summary>
    public class SetExistsRequest : WebApiRequest, ISetExistsRequest
    {
        public string? StorageId { get; set; }

        public string? InitialCatalog { get; set; }
    }
}
