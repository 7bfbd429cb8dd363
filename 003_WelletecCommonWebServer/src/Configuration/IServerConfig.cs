/*
 * Groups repository, authentication, security and synchronization settings into one read-only
 * server configuration.
 */
namespace Welletec.Common.Web.Server.Configuration;

public interface IServerConfig
{
    IRepositoryConfig Repository { get; }
    IAuthenticationConfig Authentication { get; }
    ISecurityConfig Security { get; }

    ISynchronizationConfig Synchronization { get; }
}
