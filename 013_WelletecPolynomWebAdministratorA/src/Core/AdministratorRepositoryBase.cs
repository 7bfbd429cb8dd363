/*
 * Base class for repositories that need server and storage settings. It keeps the app
 * configuration and a configuration service. It builds a connection setting from the app server
 * address and port, looks up one storage's configuration by id, and moves synchronous work onto
 * the thread pool.
 */
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Web.Administrator.Api.Endpoints;
using Welletec.Polynom.Web.Administrator.Api.Service;
using Welletec.Polynom.Web.Api.Plugins.Core;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Env;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Jwt.Model.Managers;
using Welletec.Polynom.Web.Jwt.Model.Models;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Configuration;
using System.Security.Claims;
using Welletec.Polynom.Tools.Config.Factory;

namespace Welletec.Polynom.Web.Administrator.Api.Core
{
    public class AdministratorRepositoryBase
    {
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;

        protected AdministratorRepositoryBase(
            Microsoft.Extensions.Configuration.IConfiguration configuration,
            IConfigurationService configurationService)
        {
            _configuration = configuration;
            ConfigurationService = configurationService;
        }

        protected IConfigurationService ConfigurationService { get; }

        /// <summary>
        /// Each call creates a fresh setting from the factory and copies only Address and Port from
        /// the app server section; every other field keeps the factory's value.
        /// </summary>
        protected IServiceConfiguration GetServiceConfiguration()
        {
            var setting =  ServiceConfigurationFactory.Create();
            var conf = _configuration.GetAppServerConf();
            setting.Address = conf.Address;
            setting.Port = conf.Port;
            return setting;
        }

        protected IStorageConfiguration GetStorageConfiguration(string storageId)
        {
            var storage = ConfigurationService.GetStorageConfiguration().FindStorageConfiguration(storageId);
            // A failed lookup becomes NotFoundException with the storage-not-found message, so
            // callers get either a non-null configuration or an exception.
            if (storage == null)
            {
                throw new NotFoundException(ErrorStrings.StorageNotFound);
            }

            return storage;
        }

        /// <summary>
        /// Task.Run queues the delegate on the thread pool; the token can only stop it before it
        /// starts, not while it runs.
        /// </summary>
        protected Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken cancellationToken = default) => Task.Run(function, cancellationToken);

        protected Task Run(Action action, CancellationToken cancellationToken = default) => Task.Run(action, cancellationToken);
    }
}
