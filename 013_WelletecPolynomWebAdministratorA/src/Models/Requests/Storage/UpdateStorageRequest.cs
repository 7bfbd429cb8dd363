using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    /// <summary>
    /// Request model that names an existing storage by id and carries its name, provider, data
    /// source, port and credentials. Unlike the create request, it has no initial catalog. String
    /// fields default to empty.
    /// </summary>
    public class UpdateStorageRequest : WebApiRequest, IUpdateStorageRequest
    {
        public string StorageId { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to `DbmsTypes.PostgreSql` when the caller does not set a provider; the port
        /// below is 0 unless set.
        /// </summary>
        public DbmsTypes ProviderType { get; set; } = DbmsTypes.PostgreSql;

        public string DataSource { get; set; } = string.Empty;

        public int Port { get; set; }

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
