using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис для работы с объектами имеющими путь размещения
    /// </summary>
    public interface ILocateableDataService<TEntity> : IBaseDataService<TEntity>
        where TEntity : class, IIdentifiableObject
    {
        /// <summary>
        /// Получить объект по пути размещения
        /// </summary>
        /// <param name="location">Путь</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Найденный объект</returns>
        Task<TEntity> GetByLocationAsync(string location, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить путь размещения по умолчанию
        /// </summary>
        /// <param name="identifier">Объект дедуктор</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Путь размещения по умолчанию</returns>
        Task<string> GetDefaultLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    }
}
