using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureEntity;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с единицами измерения
    /// </summary>
    public interface IMeasureEntityDataService : IBaseMeasureEntityDataService
    {
        /// <summary>
        /// Создать новую единицу измерения
        /// </summary>
        Task<IMeasureEntity?> CreateAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить единицу измерения
        /// </summary>
        Task<IMeasureEntity> UpdateAsync(IUpdateMeasureEntityRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить единцу измерения
        /// </summary>
        /// <param name="request">Запрос на удаление</param>
        /// <param name="cancellationToken"></param>
        Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
    }
}
