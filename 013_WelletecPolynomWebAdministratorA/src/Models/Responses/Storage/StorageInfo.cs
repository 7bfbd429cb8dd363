/*
 * Reports details of an existing database: the provider type as text, the server, port, database
 * name, creation date and a version string. StorageRepository.GetStorageInfo fills it through a
 * mapping after it tests the connection.
 */
using System;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Storage;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Storage
{
    public class StorageInfo : IStorageInfo
    {
        /// <inheritdoc/>
        public string ProviderType { get; set; }

        /// <inheritdoc/>
        public string DataSource { get; set; }

        /// <inheritdoc/>
        public int Port { get; set; }

        /// <inheritdoc/>
        public string InitialCatalog { get; set; }

        /// <inheritdoc/>
        public DateTime DateOfCreation { get; set; }

        /// <inheritdoc/>
        public string Version { get; set; }
    }
}
