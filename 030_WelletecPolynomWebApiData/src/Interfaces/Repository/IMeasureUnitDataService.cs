using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Measurements;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.MeasureUnit;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с единицами измерения величины
    /// </summary>
    public interface IMeasureUnitDataService : IBaseMeasureUnitDataService
    {
        /// <summary>
        /// Создать новую единицу измерения величины
        /// </summary>
        Task<IMeasureUnit?> CreateAsync(int entityId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить единицу измерения величины
        /// </summary>
        Task<IMeasureUnit> UpdateAsync(IUpdateMeasureUnitRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить единцу измерения величины
        /// </summary>
        /// <param name="id">Идентификатор единицы измерения</param>
        /// <param name="cancellationToken"></param>
        Task DeleteAsync(int id, CancellationToken cancellationToken = default);
    }
}
