using Welletec.Polynom.Api;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Models.Sessions;
using Welletec.Polynom.Web.Api.Data.Responses;
using Welletec.Polynom.Web.Conf;
using Welletec.Polynom.Web.Exceptions;
using Welletec.Polynom.Web.Localization.Resources;
using Microsoft.Extensions.Configuration;

namespace Welletec.Polynom.Web.Api.Identity.Services;

/// <summary>
/// Storages that the application server (settings section "AppServer") offers.
/// </summary>
public class PolynomStorageService
{
    private readonly IConfiguration _configuration;

    public PolynomStorageService(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    /// <summary>Asks the application server for its storages.</summary>
    public IReadOnlyList<SessionDefinition> GetSessionDefinitions()
    {
        var conf = _configuration.GetAppServerConf();
        var connection = ServiceConnectionFactory.Create();
        connection.Address = conf.Address;
        connection.Port = conf.Port;
        return SessionFactory.GetSessionDefinitions(connection);
    }

    /// <summary>The storage with the given identifier.</summary>
    public SessionDefinition GetSessionDefinitionById(Guid storageId) =>
        GetSessionDefinitions().FirstOrDefault(i => i.StorageId == storageId)
        ?? throw new NotFoundException(ErrorStrings.StorageNotFound);

    /// <summary>Identifier of the storage with the given display name.</summary>
    public Guid GetStorageId(string storageName) =>
        GetSessionDefinitions()
            .FirstOrDefault(i => string.Equals(i.DisplayName, storageName, StringComparison.OrdinalIgnoreCase))
            ?.StorageId ?? throw new NotFoundException(ErrorStrings.StorageNotFound);
}

/// <summary>
/// Storage descriptions in the web API's form.
/// </summary>
public static class StorageDefinitionMapper
{
    public static IStorageDefinition ToStorageDefinition(ISessionDefinition definition) =>
        new StorageDefinition { StorageId = definition.StorageId, DisplayName = definition.DisplayName };

    public static SsoSettingsResponse ToSsoSettingsResponse(this SsoConf conf) =>
        new() { Available = conf.Available, Url = conf.Url ?? string.Empty };
}
