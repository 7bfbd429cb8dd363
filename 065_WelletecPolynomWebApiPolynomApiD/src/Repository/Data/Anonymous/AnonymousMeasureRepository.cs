/*
 * Returns every measure entity of the measurement session mapped to the AllMeasureEntity shape and
 * ordered by name, and also serves that list as a JSON string. The public GetAllAsync builds the
 * query, and the explicit IBaseMeasureDataService member awaits it and hands it to
 * MeasureJson.Serialize.
 */
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Extensions;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Welletec.Polynom.Api;
using Welletec.Polynom.Api.Measurement;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Anonymous;
using Welletec.Polynom.Web.Api.PolynomApiDataSource.Interfaces;
using Microsoft.Extensions.Logging;
using AllMeasureEntity = Welletec.Polynom.Web.Api.Data.Measurement.All.AllMeasureEntity;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Data.Anonymous
{
    #region Using

    using System;

    #endregion

    public class AnonymousMeasureRepository : IAnonymousMeasureRepository, IAnonymousMeasureDataService
    {
        // ReSharper disable ArrangeTypeMemberModifiers
        // ReSharper disable ArrangeThisQualifier
        // ReSharper disable InvokeAsExtensionMethod
        private readonly ILogger<AnonymousMeasureRepository> _logger;
        private readonly IPolynomApiMapper _mapper;
        private readonly IMeasurementSession _measurementSession;
        // ReSharper restore InvokeAsExtensionMethod
        // ReSharper restore ArrangeThisQualifier
        // ReSharper restore ArrangeTypeMemberModifiers

        /// <summary>
        ///     Создает экземпляр <see cref="AnonymousMeasureRepository" />
        ///     .
        /// </summary>
        /// <param name="logger">Логгер.</param>
        /// <param name="mapper">Маппер.</param>
        /// <param name="measurementSession">Сессия Measurement.</param>
        public AnonymousMeasureRepository(
            ILogger<AnonymousMeasureRepository> logger,
            IPolynomApiMapper mapper,
            IMeasurementSession measurementSession)
        {
            _logger = logger;
            _mapper = mapper;
            _measurementSession = measurementSession;
        }

        /// <param name="cancellationToken">Токен отмены.</param>
        /// <returns>Объект анонимной модели.</returns>
        public async Task<IEnumerable<AllMeasureEntity>> GetAllAsync(CancellationToken cancellationToken = default)
        {
            // Only the query is built inside Task.Run. Select and OrderBy are deferred, so mapping
            // each entity and sorting by Name happen later, when the caller enumerates the
            // sequence, and every new enumeration repeats them.
            return await Task.Run(() => _measurementSession.AllMeasureEntities
                .Select(c => _mapper.Map<IMeasureEntity, AllMeasureEntity>(c))
                .OrderBy(c => c.Name), cancellationToken);
        }
    
        /// <summary>
        /// The string result is whatever MeasureJson.Serialize produces for the ordered sequence;
        /// enumerating it there is what runs the mapping and the sort.
        /// </summary>
        async Task<string> IBaseMeasureDataService.GetAllAsync(CancellationToken cancellationToken)
            => MeasureJson.Serialize(await GetAllAsync(cancellationToken));
    }
}
