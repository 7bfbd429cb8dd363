using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс работы с элементами классификатора изделия.
/// </summary>
public interface IElementRepository : ILocateableRepository<IElement>
{
    /// <summary>
    /// Получение шаблона по идентификатору.
    /// </summary>
    /// <param name="request">Идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Шаблон.</returns>
    public Task<IPropertyOwnerResponse> GetTemplateAsync(
        IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение элемента по логическому идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элемент.</returns>
    public Task<IElement> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение всех элементов группы.
    /// </summary>
    /// <param name="request">Идентификатор группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элементы.</returns>
    public Task<List<IElement>> GetByGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение всех элементов, привязанных к документу.
    /// </summary>
    /// <param name="request">Идентификатор документа.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элементы.</returns>
    public Task<List<IElement>> GetByDocumentAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить объекты привязанные к определённому виду.
    /// </summary>
    /// <param name="viewpointId">Идентификатор вида.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список элементов.</returns>
    public Task<List<IElement>> GetByViewpointAsync(
        IIdentifiableObject viewpointId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение и -или поиск всех ассортиментных имен элемента.
    /// </summary>
    /// <param name="request">Запрос получения вхождений.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элементы.</returns>
    public Task<List<IElement>> GetAssortmentsAsync(IGetAssortmentsRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение элементов с содержимым.
    /// </summary>
    /// <param name="request">Запрос получения вхождений.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элементы.</returns>
    public Task<List<IElement>> GetMaterialsAsync(IGetMaterialsRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить стандартные размерные ряды элемента.
    /// </summary>
    /// <param name="request">Запрос получения типоразмеров.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элементы.</returns>
    public Task<IPaginatedList<IElement>> GetStandardSizes(IGetStandardSizesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить экземпляры ассортимента.
    /// </summary>
    /// <param name="request">Запрос получения экземпляров.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Экземпляры ассортимента.</returns>
    public Task<List<IAssortment>> GetAssortmentInstances(IGetAssortmentInstancesRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Привязать вид к элементу.
    /// </summary>
    /// <param name="request">Запрос привязки вида.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элемент.</returns>
    Task<List<IElement>> LinkElementsToViewpointAsync(
        ILinkElementsToViewpointRequest request,
        CancellationToken cancellationToken
    );

    /// <summary>
    /// Отвязать вид от элемента.
    /// </summary>
    /// <param name="request">Запрос отвязки вида.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Элемент.</returns>
    Task<List<IElement>> UnlinkElementFromViewpointAsync(
        IUnlinkElementsFromViewpointRequest request,
        CancellationToken cancellationToken
    );

    /// <summary>
    /// Создать элемент, экземпляр ассортимента или стандартный размер.
    /// </summary>
    /// <param name="request">Запрос создания.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Созданный объект.</returns>
    Task<IElement> CreateAsync(ICreateElementRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить атрибуты элемента.
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Обновлённый элемент.</returns>
    Task<IElement> UpdateAsync(IUpdateElementRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// Удалить элемент или экземпляр ассортимента.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Массовое удаление списка элементов.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Получить местоположение элементов.
    /// </summary>
    /// <param name="request">Запрос получения местоположения.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Перечень местоположений элементов.</returns>
    Task<List<string>> GetLinkedElementsLocationsAsync(IGetLinkedElementsLocationsRequest request, CancellationToken cancellationToken);
}
