/*
 * Describes one configured storage: its Id, display name, provider type, server address, port,
 * database name and user name. ProviderType is PostgreSql unless set. No password property exists
 * here. StorageRepository builds these from saved configuration entries through its mapping.
 */
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class Storage : IStorage
    {
        /// <inheritdoc/>
        public string Id { get; set; }

        /// <inheritdoc/>
        public string Name { get; set; }

        /// <inheritdoc/>
        public DbmsTypes ProviderType { get; set; } = DbmsTypes.PostgreSql;

        /// <inheritdoc/>
        public string DataSource { get; set; }

        /// <inheritdoc/>
        public int Port { get; set; }

        /// <inheritdoc/>
        public string InitialCatalog { get; set; }

        /// <inheritdoc/>
        public string UserName { get; set; }
    }
}
