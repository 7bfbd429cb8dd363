/*
 * Reads measure units from an IMeasurementSession and maps them to web-API models with
 * IPolynomApiMapper. Each public lookup runs the session query inside Task.Run and throws
 * DataNotFoundException when nothing matches. The explicit IBaseMeasureUnitDataService members
 * await those public methods and pass each result through ToModel, a second mapping into the
 * interface model type.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Measurement;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Welletec.Polynom.Web.Exceptions;
using Microsoft.Extensions.Logging;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data.Anonymous
{
    public class AnonymousMeasureUnitRepository : IAnonymousMeasureUnitRepository, IAnonymousMeasureUnitDataService
    {
        private readonly ILogger<AnonymousMeasureUnitRepository> logger;

        private readonly IPolynomApiMapper mapper;

        private readonly IMeasurementSession measurementSession;

        public AnonymousMeasureUnitRepository(ILogger<AnonymousMeasureUnitRepository> logger, IPolynomApiMapper mapper, IMeasurementSession measurementSession)
        {
            this.logger = logger;
            this.mapper = mapper;
            this.measurementSession = measurementSession;
        }

        public async Task<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // A null result from GetByCode becomes DataNotFoundException.MeasureUnit instead
                // of reaching the mapper.
                var unit = measurementSession.GetByCode<Welletec.Polynom.Api.IMeasureUnit>(code) ?? throw DataNotFoundException.MeasureUnit();
                return mapper.Map<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit>(unit);
            });
        }

        public async Task<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit> GetByIdAsync(int id, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // All measure entities' unit lists are flattened and searched, and the first unit
                // whose ObjectId equals id is returned. If none matches,
                // DataNotFoundException.MeasureEntity is thrown.
                var unit = measurementSession.AllMeasureEntities.SelectMany(c => c.Units).FirstOrDefault(c => c.ObjectId == id) ?? throw DataNotFoundException.MeasureEntity();
                return mapper.Map<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit>(unit);
            });
        }

        public async Task<IEnumerable<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit>> GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Only a missing entity throws: the null-conditional makes the whole chain null,
                // and ?? turns that null into the exception. An entity with an empty unit list
                // yields an empty sequence. The sequence is lazy, so mapping and the sort by Name
                // run when the caller enumerates it.
                return measurementSession.AllMeasureEntities.FirstOrDefault(c => c.ObjectId == id)?.Units.Select(c => mapper.Map<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit>(c)).OrderBy(c => c.Name) ?? throw DataNotFoundException.MeasureEntity();
            });
        }
    
        /// <summary>
        /// Maps the data-layer MeasureUnit to the concrete models class and returns it as the
        /// interface type that IBaseMeasureUnitDataService expects.
        /// </summary>
        private Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureUnit ToModel(Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit unit)
            => mapper.Map<Welletec.Polynom.Web.Api.Data.Measurement.MeasureUnit, Welletec.Polynom.Web.Api.Data.Models.Measurements.MeasureUnit>(unit);

        /// <summary>
        /// Each explicit member awaits the public method, so its not-found exceptions pass through
        /// unchanged before ToModel runs.
        /// </summary>
        async Task<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureUnit> IBaseMeasureUnitDataService.GetByIdAsync(int objectId, Welletec.Polynom.Web.Api.Data.Interfaces.Enums.IdentifiableObjectType typeId, CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(objectId, cancellationToken));

        async Task<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureUnit> IBaseMeasureUnitDataService.GetByCodeAsync(string code, CancellationToken cancellationToken)
            => ToModel(await GetByCodeAsync(code, cancellationToken));

        /// <summary>
        /// ToList enumerates the sorted sequence, so both mapping steps run here, and the order by
        /// Name is kept.
        /// </summary>
        async Task<List<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureUnit>> IBaseMeasureUnitDataService.GetUnitsByEntityIdAsync(int id, CancellationToken cancellationToken)
            => (await GetUnitsByEntityIdAsync(id, cancellationToken)).Select(ToModel).ToList();
    }
}
