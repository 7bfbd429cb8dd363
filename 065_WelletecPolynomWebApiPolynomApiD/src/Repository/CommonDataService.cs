using System.Reflection;
using Welletec.Polynom.Web.Api.Core;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Models.Common;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository
{
    /// <summary>
    /// What the web API tells without a session (CommonController): versions, the application server it
    /// connects to and the web API plugins it loaded.
    /// </summary>
    public class CommonDataService : ICommonDataService
    {
        private const string PluginsPrefix = "Welletec.Polynom.Web.Api.Plugins.";

        /// <inheritdoc />
        public Task<IAboutResponse> About(CancellationToken cancellationToken)
        {
            IAboutResponse about = new AboutResponse
            {
                StorageVersion = Polynom.Common.Environment.StorageVersion.ToString(),
                ProductVersion = Polynom.Common.Environment.BuildVersion,
                ServerVersion = Polynom.Common.Environment.BuildVersion,
                WebServerVersion = typeof(CommonDataService).Assembly.GetName().Version?.ToString()
            };
            return Task.FromResult(about);
        }

        /// <inheritdoc />
        public Task<IAppServerConfiguration> GetAppServerConfiguration(CancellationToken cancellationToken)
        {
            IAppServerConfiguration configuration = new AppServerConfiguration
            {
                Address = ApiServerConfiguration.Address,
                Port = ApiServerConfiguration.Port
            };
            return Task.FromResult(configuration);
        }

        /// <summary>
        /// The plugin assemblies loaded into the web API (the contracts and core libraries aside); the basic
        /// plugin is the system one.
        /// </summary>
        public Task<List<IPluginInfoResponse>> GetPluginsList(CancellationToken cancellationToken)
        {
            var plugins = AppDomain.CurrentDomain.GetAssemblies()
                .Select(assembly => assembly.GetName())
                .Where(name => name.Name!.StartsWith(PluginsPrefix) && name.Name != PluginsPrefix + "Contracts" && name.Name != PluginsPrefix + "Core")
                .OrderBy(name => name.Name)
                .Select(name => (IPluginInfoResponse)new PluginInfoResponse
                {
                    Name = name.Name!.Substring(PluginsPrefix.Length),
                    Supplier = Polynom.Common.Environment.CompanyName,
                    Version = name.Version?.ToString() ?? string.Empty,
                    IsSystem = name.Name == PluginsPrefix + "Basic"
                })
                .ToList();
            return Task.FromResult(plugins);
        }
    }
}
