using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для работы с <see cref="TEntity"/>, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface IBaseDataService<TEntity> : IDataService<TEntity> where TEntity : class, IIdentifiableObject
{
    /// <summary>
    /// Возвращает сущность по идентификатору.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<TEntity> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);
}
