/*
 * Request model with the fields needed to describe a new storage: name, provider, data source,
 * port, catalog and credentials. String fields default to empty rather than null.
 */
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Storage;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Storage
{
    public class CreateStorageRequest : WebApiRequest, ICreateStorageRequest
    {
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to `DbmsTypes.PostgreSql` when the caller does not set a provider.
        /// </summary>
        public DbmsTypes ProviderType { get; set; } = DbmsTypes.PostgreSql;

        public string DataSource { get; set; } = string.Empty;

        /// <summary>
        /// Port is 0 unless set.
        /// </summary>
        public int Port { get; set; }

        public string InitialCatalog { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;
    }
}
