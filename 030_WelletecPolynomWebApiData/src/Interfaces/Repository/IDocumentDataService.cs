using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по конструкторскому документу.
/// </summary>
public interface IDocumentDataService : ILocateableDataService<IDocument>
{
    /// <summary>
    /// Получить заготовку для создания конструкторского документа.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию о создаваемом документе и необходимах значениях.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Заготовка с настроенными значениями.</returns>
    Task<IPropertyOwnerResponse> GetTemplateAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
   
    /// <summary>
    /// Получить документ по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid документа.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Конструкторский документ на поиск.</returns>
    Task<IDocument> GetByUidAsync(string uid, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить серийные номера документа.
    /// </summary>
    /// <param name="identifier">Идентификатор документа, которому принадлежат серийные номера.</param>
    /// <param name="cancellationToken">Токен отмены задачи. </param>
    /// <returns>Серийные номера.</returns>
    Task<ISerialNumbersResponse> GetSerialNumbers(IIdentifiableObject identifier, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить серийные номера документа.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию о новых серийных номерах и идентификаторе объекта, которому они будут принадлежать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task UpdateSerialNumbers(IUpdateSerialNumbersRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить документы по идентификатору группы.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор групп документов, из которых требуется получить документы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Документы на поиск.</returns>
    Task<List<IDocument>> GetByDocumentGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить документы по идентификатору группы элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор групп элементов, из которых требуется получить привязанные документы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Документы на поиск.</returns>
    Task<List<IDocument>> GetByElementGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить документы по идентификатору.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор элементов, из которых требуется получить привязанные документы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Документы на поиск.</returns>
    Task<List<IDocument>> GetByElementAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить документы, использующие конструкторский документ.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор документа, по которому осуществляется поиск использований.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Документы, использующие требуемый конструкторский документ.</returns>
    Task<List<IClassificationObject>> GetUsagesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать конструкторский документ.
    /// </summary>
    /// <param name="request">Запрос, содержащее параметры каталога, в котором будет создан конструкторский документ, свойства и перечень значений, которые будут установлены.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданный конструкторский документ.</returns>
    Task<IDocument> CreateAsync(ICreateDocumentRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать конструкторский документ с заданными значениями свойств объекта.
    /// </summary>
    /// <param name="request">Запрос, содержащий набор свойств и тиличных значений для создаваемого объекта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданный конструкторский документ.</returns>
    Task<IDocument> CreateWithValuesAsync(ICreateDocumentWithValuesRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Обновить конструкторский документ.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении конструкторского документа.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленный конструкторский документ.</returns>
    Task<IDocument> UpdateAsync(IUpdateDocumentRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Привязать конструкторский документ к владельцам.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификаторы конструкторских документов и конструкторских элементов, которые требуется привязать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция обновленных объектов.</returns>
    Task<List<IClassificationObject>> LinkDocumentOwnersAsync(ILinkDocumentOwnersRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Отвязать конструкторский документ от владельцев.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификаторы конструкторских документов и конструкторских элементов, которые требуется отвязать.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция обновленных объектов.</returns>
    Task<List<IClassificationObject>> UnlinkDocumentOwnersAsync(IUnlinkDocumentOwnersRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить объект классификатора.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении объекта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удалить объекты классификатора.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении объектов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Объект, описывающий результат удаления.</returns>
    Task<IDeleteManyResponse> DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);
}
