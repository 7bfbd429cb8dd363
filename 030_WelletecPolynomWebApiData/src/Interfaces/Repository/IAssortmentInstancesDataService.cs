using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AssortmentInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Assortment;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для работы с экземплярами карточки, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface IAssortmentInstancesDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Получение перечня инстанциируемых классов.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IAssortmentInstance>> GetAsync(IGetAssortmentInstanceRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает путь от корня бесклассового справочника до группы.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<INamedObject>> GetPathAsync(IGetPathAssortmentInstanceRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает инстанцируемые объекты, с которым связаны позиции карточки.
    /// </summary>
    /// <param name="location">Location карточки.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IAssortmentInstanceLinkablesResponse> GetLinkedObjectsAsync(string location, CancellationToken cancellationToken = default);

    /// <summary>
    /// Количество экземпляров карточки.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<int> CountAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает экземпляры карточки.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IElement>> CreateAsync(ICreateAssortmentInstanceRequest request, CancellationToken cancellationToken = default);
}
