/*
 * Gives the administrator API the service, connection and storage configurations, each fetched
 * through its factory's EnsureGet. Only the storage configuration is cached in the instance after
 * the first call. A companion extension method parses a storage id string as a GUID and looks that
 * storage up in a configuration.
 */
using System;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Web.Administrator.Api.Core;

namespace Welletec.Polynom.Web.Administrator.Api.Service
{
    public class ConfigurationService : IConfigurationService
    {
        #region Public methods

        /// <inheritdoc />
        public IServiceConfiguration GetServiceConfiguration()
        {
            return ServiceConfigurationFactory.EnsureGet();
        }

        /// <inheritdoc />
        public IServiceConnection GetServiceConnection()
        {
            return ServiceConnectionFactory.EnsureGet();
        }

        private IConfiguration _storageConfiguration;

        /// <inheritdoc />
        /// <remarks>Read once per request scope, so an entry changed by a caller is the one a later Write saves.</remarks>
        public IConfiguration GetStorageConfiguration()
        {
            return _storageConfiguration ??= ConfigurationFactory.EnsureGet();
        }

        #endregion
    }
    
    public static class StorageConfigurationExtensions
    {
        public static IStorageConfiguration FindStorageConfiguration(
            this IConfiguration configuration,
            string storageId)
        {
            // Guid.Parse throws FormatException for an id that is not a GUID, so a malformed id
            // fails here rather than as a failed lookup.
            var id = Guid.Parse(storageId);
            return configuration.GetStorage(id);
        }
    }
    
}
