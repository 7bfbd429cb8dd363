using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.StorageSettings;
using Welletec.Polynom.Web.Api.Data.Models.Common;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Настройки хранилища (IStorage сессии).
/// </summary>
public class StorageRepository : Repository, IStorageDataService
{
    public ILogger<StorageRepository> Logger { get; }

    public StorageRepository(ILogger<StorageRepository> logger, IPolynomApiMapper mapper, ISession session)
        : base(mapper, session)
    {
        Logger = logger;
    }

    public Task<IStorageSettingsResponse> GetStorageSettings(CancellationToken cancellationToken)
        => Run<IStorageSettingsResponse>(() => new StorageSettingsResponse
        {
            AllowDuplicateNames = (CanDo)Session.Storage.AllowDuplicateNames
        }, cancellationToken);

    public async Task<IStorageSettingsResponse> SetStorageSettings(ISetStorageSettingsRequest request,
        CancellationToken cancellationToken)
    {
        await Run(() =>
        {
            if (request.AllowDuplicateNames.HasValue)
                Transaction(Session, () => Session.Storage.AllowDuplicateNames = (CanDoEnum)request.AllowDuplicateNames.Value);
        }, cancellationToken);
        return await GetStorageSettings(cancellationToken);
    }
}
