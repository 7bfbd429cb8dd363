using Welletec.Polynom.Api;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using MeasureEntity = Welletec.Polynom.Web.Api.Data.Measurement.MeasureEntity;
using IWebMeasureEntity = Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity;
using WebMeasureEntity = Welletec.Polynom.Web.Api.Data.Models.Measurements.MeasureEntity;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data;

/// <summary>
/// Reads, creates, updates and deletes measure entities (the quantities units belong to) through the
/// session, the way MeasureUnitRepository does for units.
/// </summary>
public class MeasureEntityRepository(ILogger<MeasureEntityRepository> logger, IPolynomApiMapper mapper, ISession session) : Repository<NamedObject>(mapper, session), IMeasureEntityDataService
{
    private readonly ILogger<MeasureEntityRepository> _logger = logger;

    private IWebMeasureEntity ToModel(IMeasureEntity measureEntity) =>
        Map<MeasureEntity, WebMeasureEntity>(Map<IMeasureEntity, MeasureEntity>(measureEntity));

    private IMeasureEntity Get(int id) =>
        Session.Objects.Get<IMeasureEntity>(CreateIdentifier(id, ObjectType.MeasureEntity)) ?? throw DataNotFoundException.MeasureEntity();

    public Task<IWebMeasureEntity> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default)
        => Run(() => ToModel(Get(request.ObjectId)), cancellationToken);

    public Task<IWebMeasureEntity> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default)
        => Run(() => ToModel(Session.Objects.Get<IMeasureEntity>(Guid.Parse(request.Id)) ?? throw DataNotFoundException.MeasureEntity()), cancellationToken);

    public Task<IWebMeasureEntity> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken = default)
        => Run(() => ToModel(Session.Objects.GetByCode<IMeasureEntity>(request.Code) ?? throw DataNotFoundException.MeasureEntity()), cancellationToken);

    public Task<List<IWebMeasureEntity>> GetAllAsync(CancellationToken cancellationToken = default)
        => Run(() => Session.Objects.AllMeasureEntities.Select(ToModel).OrderBy(c => c.Name).ToList(), cancellationToken);

    /// <summary>
    /// A new measure entity, named by the server's default (an empty name), to be filled by UpdateAsync.
    /// </summary>
    public Task<IWebMeasureEntity?> CreateAsync(CancellationToken cancellationToken = default)
        => Run<IWebMeasureEntity?>(() => ToModel(Transaction(Session, () => Session.Objects.CreateMeasureEntity(string.Empty))), cancellationToken);

    /// <summary>
    /// Changes only what the request carries; all in one transaction.
    /// </summary>
    public Task<IWebMeasureEntity> UpdateAsync(IUpdateMeasureEntityRequest request, CancellationToken cancellationToken = default)
    {
        return Run(() => ToModel(Transaction(Session, () =>
        {
            var entity = Get(request.ObjectId);
            if (request.Name.HasValue)
                entity.Name = request.Name.Value;
            if (request.Code.HasValue)
                entity.Code = request.Code.Value;
            if (request.BasicUnit.HasValue)
                entity.BasicUnit = request.BasicUnit.Value is { } unit
                    ? Session.Objects.Get<IMeasureUnit>(CreateIdentifier(unit.ObjectId, (int)unit.TypeId)) ?? throw DataNotFoundException.MeasureUnit()
                    : null;
            return entity;
        })), cancellationToken);
    }

    public Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default)
        => Run(() => Transaction(Session, () => Get(request.ObjectId).Delete()), cancellationToken);
}
