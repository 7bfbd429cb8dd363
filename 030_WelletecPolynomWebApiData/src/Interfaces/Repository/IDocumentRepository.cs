using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс работы с документными классификаторами.
/// </summary>
public interface IDocumentRepository : ILocateableRepository<IDocument>
{
    /// <summary>
    /// Получение классификатора по логическому идентификатору.
    /// </summary>
    /// <param name="uid">Логический идентификатор.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документный классификатор.</returns>
    public Task<IDocument> GetByUidAsync(string uid,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить все документные классификаторы входящие в документную группу.
    /// </summary>
    /// <param name="request">Идентификатор документной группы.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документные классификаторы.</returns>
    public Task<List<IDocument>> GetByDocumentGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить документные классификаторы, привязанные к группе элементов.
    /// </summary>
    /// <param name="request">Идентификатор группы элементов.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документные классификаторы.</returns>
    public Task<List<IDocument>> GetByElementGroupAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить документные классификаторы, привязанные к элементу(или экземпляру ассортимента).
    /// </summary>
    /// <param name="request">Идентификатор элемента или экземпляра ассортимента.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документные классификаторы.</returns>
    public Task<List<IDocument>> GetByElementAsync(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить использования документного классификатора.
    /// </summary>
    /// <param name="request">Идентификатор документного классификатора.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Использования.</returns>
    public Task<List<IClassificationObject>> GetUsages(IIdentifierRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Создание документа.
    /// </summary>
    /// <param name="request">Запрос создания.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документ.</returns>
    public Task<IDocument> CreateAsync(ICreateDocumentRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновление документа
    /// </summary>
    /// <param name="request">Запрос обновления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Документ.</returns>
    public Task<IDocument> UpdateAsync(IUpdateDocumentRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление документа.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteAsync(IDeleteRequest request,
        CancellationToken cancellationToken);

    /// <summary>
    /// Удалить Документы.
    /// </summary>
    /// <param name="request">Запрос удаления.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    public Task DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);
}
