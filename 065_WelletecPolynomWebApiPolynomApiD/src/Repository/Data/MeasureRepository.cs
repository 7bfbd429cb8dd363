/*
 * Reads every measure entity from the session, maps each one to AllMeasureEntity and sorts the
 * results by name. The interface-facing GetAllAsync then passes that sequence to MeasureJson,
 * which turns it into JSON text.
 */
using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Measurement.All;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

public class MeasureRepository(ILogger<MeasureRepository> logger, IPolynomApiMapper mapper, ISession session) : Repository<NamedObject>(mapper, session), IMeasureDataService
{
    private readonly ILogger<MeasureRepository> _logger = logger;

    public async Task<IEnumerable<AllMeasureEntity>> GetAllAsync(CancellationToken cancellationToken = default)
    {
        return await Run(() =>
        {
            // Select and OrderBy are deferred, so the mapping and sorting run only when the result
            // is enumerated. Here that happens in the ToList inside MeasureJson.Serialize, not
            // inside this delegate.
            return Session.Objects.AllMeasureEntities
                .Select(c => Map<IMeasureEntity, AllMeasureEntity>(c))
                .OrderBy(c => c.Name);
        }, cancellationToken);
    }

    /// <inheritdoc />
    async Task<string> IBaseMeasureDataService.GetAllAsync(CancellationToken cancellationToken)
        => MeasureJson.Serialize(await GetAllAsync(cancellationToken));
}

/// <summary>
/// All measure entities with their units as the measure service hands them out: JSON text.
/// </summary>
internal static class MeasureJson
{
    /// <summary>
    /// The Web defaults give camelCase property names. This single static instance is reused for
    /// every call.
    /// </summary>
    private static readonly System.Text.Json.JsonSerializerOptions Options = new(System.Text.Json.JsonSerializerDefaults.Web);

    public static string Serialize(IEnumerable<AllMeasureEntity> entities) => System.Text.Json.JsonSerializer.Serialize(entities.ToList(), Options);
}
