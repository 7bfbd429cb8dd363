using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Интерфейс для работы с объектами, которые можно локализовать в к.-либо коллекции.
    /// </summary>
    public interface ILocateableRepository<TEntity> : IBaseRepository<TEntity> where TEntity : IIdentifiableObject
    {
        /// <summary>
        /// Метод для получения объекта по его назначению в коллекции, например: "ControlGroup.33".
        /// </summary>
        /// <param name="location">Назначение объекта в коллекции, например: "ControlGroup.33".</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Сущность</returns>
        Task<TEntity> GetByLocationAsync(string location, CancellationToken cancellationToken = default);

        /// <summary>
        /// Метод для получения местоположения объекта платформы по умолчанию
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Местоположение в виде Welletec.Polynom.Server.Root.Formulas.ControlGroup.33</returns>
        Task<string> GetDefaultLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    }
}
