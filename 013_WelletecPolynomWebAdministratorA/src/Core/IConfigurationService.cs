/*
 * Supplies the service settings, the service connection and the storage configuration that
 * repositories search by storage id.
 */
using Welletec.Polynom.Tools.Config;

namespace Welletec.Polynom.Web.Administrator.Api.Core;

public interface IConfigurationService
{
    IServiceConfiguration GetServiceConfiguration();

    IServiceConnection GetServiceConnection();

    IConfiguration GetStorageConfiguration();
}
