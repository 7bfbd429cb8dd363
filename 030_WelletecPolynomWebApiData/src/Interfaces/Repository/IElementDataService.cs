using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по конструкторскому элементу.
/// </summary>
public interface IElementDataService : ILocateableDataService<IElement>
{
    /// <summary>
    /// Получить заготовку для создания конструкторского элемента.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию о создаваемом документе и необходимах значениях.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Заготовка с настроенными значениями.</returns>
    Task<IPropertyOwnerResponse> GetTemplateAsync(IGetTemplateRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить элемент по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid элемента.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Конструкторский  элемент на поиск.</returns>
    Task<IElement> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить указанные размещения элемента.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента, размещения которого необходимо получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Указанные размещения выбранного элемента.</returns>
    Task<IGetExtraLocationsResponse> GetExtraLocationsAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить список выбранных размещений элемента.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task UpdateExtraLocations(IUpdateExtraLocationsRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить бо-размещение элемента.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента, бо-размещение которого необходимо получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Бо-размещение.</returns>
    Task<string> GetBoLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить кк-размещение элемента.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента, кк-размещение которого необходимо получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Кк-размещение.</returns>
    Task<string> GetKkLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить серийные номера элемента.
    /// </summary>
    /// <param name="identifier">Идентификатор элемента, которому принадлежат серийные номера.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Серийные номера.</returns>
    Task<ISerialNumbersResponse> GetSerialNumbers(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить серийные номера элемента.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию о новых серийных номерах и идентификаторе объекта, которому они будут принадлежать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task UpdateSerialNumbers(IUpdateSerialNumbersRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить элементы по идентификатору группы.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор групп элементов, из которых требуется получить элементы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Элементы на поиск.</returns>
    Task<List<IElement>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить элементы по идентификатору документа.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор документов, из которых требуется получить привязанные элементы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Элементы на поиск.</returns>
    Task<List<IElement>> GetByDocumentAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить элементы по идентификатору запоминаемого размещения.
    /// </summary>
    /// <param name="viewpointId">Идентификатор запоминаемого размещения.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Элементы.</returns>
    Task<List<IElement>> GetByViewpointAsync(IIdentifiableObject viewpointId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить линк конец, который необходимо использовать при сортировке материалов.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемого элемента.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Линк конец.</returns>
    Task<ILinkDefinitionEnd> GetLinkDefEndForSortMat(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Привязать к запоминаемому размещению элементы.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор запоминаемого размещения, а также идентификаторы прикрепляющихся к нему элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Элементы, характеризующие результат выполнения операции.</returns>
    Task<List<IElement>> LinkElementsToViewpointAsync(ILinkElementsToViewpointRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Отвязать от запоминаемого размещения элементы.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор запоминаемого размещения, а также идентификаторы элементов, которые от него будут открепляться.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Данные об элементах, характеризующие результат выполнения операции удаления.</returns>
    Task<List<IElement>> UnlinkElementFromViewpointAsync(IUnlinkElementsFromViewpointRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Создать конструкторский элемент.
    /// </summary>
    /// <param name="request">Запрос, содержащее параметры каталога, в котором будет создан конструкторский элемент, свойства и перечень значений, которые будут установлены.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданный конструкторский элемент.</returns>
    Task<IElement> CreateAsync(ICreateElementRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Создать конструкторский элемент с заданными значениями свойств объекта.
    /// </summary>
    /// <param name="request">Запрос, содержащий набор свойств и тиличных значений для создаваемого объекта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданный конструкторский элемент.</returns>
    Task<IElement> CreateWithValuesAsync(ICreateElementWithValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить конструкторский элемент.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении конструкторского элемента.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленный конструкторский элемент.</returns>
    Task<IElement> UpdateAsync(IUpdateElementRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удалить конструкторский элемент.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении конструкторского элемента.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> DeleteAsync(IDeleteElementRequest request, CancellationToken cancellationToken);
    
    /// <summary>
    /// Удалить группу конструкторских элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удаляемых конструкторских элементах.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Объект, описывающий результат удаления элементов.</returns>
    Task<IDeleteManyElementsResponse> DeleteManyAsync(IDeleteManyElementsRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Получить размещения c кодами связанных КЭ на который заключен линкДеф тип.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемого линкДефа.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>КЭ.</returns>
    Task<List<string>> GetLinkedElementsLocationsAsync(IGetLinkedElementsLocationsRequest request, CancellationToken cancellationToken);
}
