/*
 * Declares the contract for external authorization settings, a RabbitMq connection configuration,
 * a connection check, and a consumer that can be read, switched and refreshed. Updatable fields
 * are wrapped in Optional. Usage and port wrap nullable types, so null is itself a value an
 * Optional can carry.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface IExternalAuthorizationDataService : IDataService<IExternalAuthorization>
{
  Task<IExternalAuthorization> Get(CancellationToken cancellationToken = default);

  Task<IExternalAuthorization> Update(Optional<string> url, Optional<bool?> usage, CancellationToken cancellationToken = default);

  Task<IRabbitMqConfiguration> GetRabbitMq(CancellationToken cancellationToken = default);

  /// <summary>
  /// Takes nine Optional fields in a fixed order, six of them strings. Named arguments keep the
  /// adjacent string fields, such as login and password, from being swapped.
  /// </summary>
  Task<IRabbitMqConfiguration> UpdateRabbitMq(Optional<string> virtualHost, Optional<string> host, Optional<string> login, Optional<string> password, Optional<int?> port, Optional<string> certificatePath, Optional<string> certificatePassphrase, Optional<string> serverName, Optional<bool?> useSsl, CancellationToken cancellationToken = default);

  Task<bool> CheckConnection(CancellationToken cancellationToken = default);

  Task<IGetConsumerResponse> GetConsumer(CancellationToken cancellationToken = default);

  Task UseConsumer(bool useServerForConsume, CancellationToken cancellationToken = default);

  Task<IRefreshConsumerResponse> RefreshConsumer(CancellationToken cancellationToken = default);

  /// <summary>
  /// Unlike IEventLogTreeDataService.GetExportFile, which takes only a name, this one also takes
  /// login, password and an integratedSecurity flag.
  /// </summary>
  Task<string> GetExportFile(string name, string login, string password, bool integratedSecurity, CancellationToken cancellationToken = default);
}
