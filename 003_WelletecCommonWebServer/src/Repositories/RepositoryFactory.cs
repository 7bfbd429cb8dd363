/*
 * Picks the repository the server works with, based on the configured repository location. The
 * location must be set and must contain parameters, the database status must not be NotExist,
 * NotSupported or RequireUpgraded, and the provider must be "mssql" or "pgsql". Only then is a new
 * MsSQL or PostgreSQL repository built from the parameters. In every other case, including an
 * exception while reading the status, the error is logged and a stub repository is returned
 * instead.
 */
using System;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Repositories.MsSQL;
using Welletec.Common.Web.Server.Repositories.PostgreSQL;
using Welletec.Common.Web.Server.Repositories.Stub;
using Welletec.Data;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Welletec.Common.Web.Server.Repositories;

/// <summary>
/// Фабрика создания репозитория.
/// </summary>
internal static class RepositoryFactory
{
  /// <summary>
  /// Created on the first call and returned by every later fallback, so all failed opens share one
  /// stub instance.
  /// </summary>
  private static IRepository? _Stub;

  /// <summary>
  /// Открыть репозиторий.
  /// </summary>
  /// <param name="provider">Провайдер сервисов.</param>
  /// <returns>Репозиторий. Если репозиторий не открылся, возвращается <see cref="Stub.Repository"/>.</returns>
  public static IRepository Open(IServiceProvider provider)
  {
    // Resolves configuration and logger from the container and passes them to the overload below.
    return Open(provider.GetRequiredService<IServerConfig>(), provider.GetRequiredService<ILogger<IRepository>>());
  }

  #region private

  private static IRepository Open(IServerConfig serverConfig, ILogger logger)
  {
    var repositoryConfig = serverConfig.Repository;

    if (_Stub == null)
    {
      _Stub = new Stub.Repository(serverConfig);
    }

    if (string.IsNullOrEmpty(repositoryConfig.Location))
    {
      logger.LogError("Параметры соединения с базой данных не заданы");
      return _Stub;
    }

    var repositoryLocation = new RepositoryLocation(repositoryConfig.Location);
    if (string.IsNullOrEmpty(repositoryLocation.Parameters))
    {
      logger.LogError("Параметры соединения с базой данных не заданы");
      return _Stub;
    }

    try
    {
      // Statuses other than the three handled below fall through to the provider choice.
      var status = RepositoriesManager.GetRepositoryStatus(repositoryLocation);
      switch (status)
      {
        case RepositoryStatus.NotExist:
          logger.LogError("База данных не найдена");
          return _Stub;
        case RepositoryStatus.NotSupported:
          logger.LogError("База данных не поддерживается");
          return _Stub;
        case RepositoryStatus.RequireUpgraded:
          logger.LogError("База данных требует обновления");
          return _Stub;
      }
    }
    catch (Exception exception)
    {
      logger.LogError(exception, "Не удалось определить состояние базы данных");
      return _Stub;
    }

    // The match is exact and case-sensitive; for example "MSSQL" reaches the default branch and
    // yields the stub.
    switch (repositoryLocation.Provider)
    {
      case "mssql":
        return new MsSQL.Repository(repositoryLocation.Parameters);
      case "pgsql":
        return new PostgreSQL.Repository(repositoryLocation.Parameters);
      default:
        logger.LogError("Формат строки соединения с базой данных не определён или не поддерживается");
        return _Stub;
    }
  }
  #endregion
}
