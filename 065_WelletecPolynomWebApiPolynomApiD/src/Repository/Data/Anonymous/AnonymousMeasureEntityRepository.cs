/*
 * Reads measure entities from the measurement session and returns them as web data models. Each
 * public method wraps a synchronous session query in Task.Run and maps the found IMeasureEntity
 * with the injected mapper. A lookup by code, object id or GUID that finds nothing throws the
 * measure-entity DataNotFoundException. The explicit IBaseMeasureEntityDataService members take
 * request objects, call the matching public method, then map its result a second time through
 * ToModel into the Data.Models measure entity type.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Measurement;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using MeasureEntity = Welletec.Polynom.Web.Api.Data.Measurement.MeasureEntity;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data.Anonymous
{
    public class AnonymousMeasureEntityRepository : IAnonymousMeasureEntityRepository, IAnonymousMeasureEntityDataService
    {
        private readonly ILogger<AnonymousMeasureEntityRepository> logger;
        private readonly IPolynomApiMapper mapper;
        private readonly IMeasurementSession measurementSession;

        /// <summary>
        ///     Создает экземпляр <see cref="AnonymousMeasureEntityRepository" />.
        /// </summary>
        /// <param name="logger">Логгер.</param>
        /// <param name="mapper">Маппер.</param>
        /// <param name="measurementSession">Сессия Measurement.</param>
        public AnonymousMeasureEntityRepository(
            ILogger<AnonymousMeasureEntityRepository> logger,
            IPolynomApiMapper mapper,
            IMeasurementSession measurementSession)
        {
            this.logger = logger;
            this.mapper = mapper;
            this.measurementSession = measurementSession;
        }

        private static readonly object _locker = new();

        /// <summary>Получить все объекты.</summary>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Список объектов анонимной модели.</returns>
        public async Task<List<MeasureEntity>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            // Every session entity is mapped first and then sorted by the mapped Name. ToList runs
            // inside the Task.Run delegate, so the whole list is built on a pool thread. The token
            // stops the delegate only if it is cancelled before the delegate starts.
            return await Task.Run<List<MeasureEntity>>(() => measurementSession.AllMeasureEntities
                .Select(c => mapper.Map<MeasureEntity>(c))
                .OrderBy(c => c.Name)
                .ToList(), cancellationToken);
        }

        /// <inheritdoc />
        public async Task<MeasureEntity> GetByCodeAsync(string code, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // A null from the session's GetByCode becomes the measure-entity
                // DataNotFoundException, so a missing code gives callers the same error as a
                // missing id.
                IMeasureEntity measureEntity = measurementSession.GetByCode<IMeasureEntity>(code);

                if (measureEntity == null)
                {
                    throw Exceptions.DataNotFoundException.MeasureEntity();
                }

                return mapper.Map<MeasureEntity>(measureEntity);
            }, cancellationToken);
        }

        /// <summary>Получить объект по id.</summary>
        /// <param name="id">id объекта.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Объект анонимной модели.</returns>
        public async Task<MeasureEntity> GetByIdAsync(int id, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Scans all session entities for a matching ObjectId; if several match, the first
                // in the session's order is returned.
                IMeasureEntity? measureEntity =
                    measurementSession.AllMeasureEntities.FirstOrDefault(c => c.ObjectId == id);

                if (measureEntity == null)
                {
                    throw Exceptions.DataNotFoundException.MeasureEntity();
                }

                return mapper.Map<MeasureEntity>(measureEntity);
            }, cancellationToken);
        }

        /// <summary>Получить объект по id.</summary>
        /// <param name="uid">id объекта.</param>
        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Объект анонимной модели.</returns>
        public async Task<MeasureEntity> GetByUidAsync(string uid, CancellationToken cancellationToken = default)
        {
            return await Task.Run(() =>
            {
                // Guid.Parse throws FormatException for text that is not a GUID, and
                // ArgumentNullException for null, before any search. A malformed uid therefore
                // fails with a different exception than an unknown one, which ends in
                // DataNotFoundException.
                Guid id = Guid.Parse(uid);
                IMeasureEntity? measureEntity =
                    measurementSession.AllMeasureEntities.FirstOrDefault(c => c.Id == id);

                if (measureEntity == null)
                {
                    throw Exceptions.DataNotFoundException.MeasureEntity();
                }

                return mapper.Map<MeasureEntity>(measureEntity);
            }, cancellationToken);
        }
    
        /// <summary>
        /// Second mapping step, used only by the explicit interface members: the anonymous
        /// MeasureEntity becomes the Data.Models measure entity and is returned as its interface.
        /// </summary>
        private Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity ToModel(MeasureEntity entity)
            => mapper.Map<MeasureEntity, Welletec.Polynom.Web.Api.Data.Models.Measurements.MeasureEntity>(entity);

        /// <summary>
        /// Each explicit member unpacks its request (ObjectId, Id or Code), awaits the public
        /// method and converts the result, so not-found and parse exceptions reach the caller
        /// unchanged.
        /// </summary>
        async Task<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity> IBaseMeasureEntityDataService.GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByIdAsync(request.ObjectId, cancellationToken));

        async Task<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity> IBaseMeasureEntityDataService.GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByUidAsync(request.Id, cancellationToken));

        async Task<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity> IBaseMeasureEntityDataService.GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken)
            => ToModel(await GetByCodeAsync(request.Code, cancellationToken));

        /// <summary>
        /// Conversion runs after GetAllAsync has sorted, so the returned models keep their name
        /// order.
        /// </summary>
        async Task<List<Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements.IMeasureEntity>> IBaseMeasureEntityDataService.GetAllAsync(CancellationToken cancellationToken)
            => (await GetAllAsync(cancellationToken)).Select(ToModel).ToList();
    }
}
