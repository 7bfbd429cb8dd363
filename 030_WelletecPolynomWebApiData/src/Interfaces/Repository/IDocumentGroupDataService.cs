using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Document;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по группе конструкторских документов.
/// </summary>
public interface IDocumentGroupDataService : ILocateableDataService<IDocumentGroup>
{
    /// <summary>
    /// Получить группу конструкторских документов по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid группы конструкторских документов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns> Группа конструкторских документов.</returns>
    Task<IDocumentGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние группы конструкторских документов.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор группы, дочерние группы которой требуется получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Дочерние группы требуемой группы.</returns>
    Task<List<IDocumentGroup>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить группы конструкторских документов в каталоге.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор каталога, группы конструкторских документов из которого необходимо получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Группы конструкторских документов.</returns>
    Task<List<IDocumentGroup>> GetByCatalogAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить статистику по документам и вложенным группам документов.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемой группы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Статистика.</returns>
    Task<IGroupStatistics> GetStatisticsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить путь к группе документов по константе шаблона на доступ к библиотеке.
    /// Схема к документам ЭТМ.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Путь (название и идентификатор всех групп) к документам в этой схеме.</returns>
    Task<List<INamedObject>> GetAssortmentsDocumentsPathAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить путь к группе документов по константе шаблона на доступ к библиотеке.
    /// Схема к документам состава.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Путь (название и идентификатор всех групп) к документам в этой схеме.</returns>
    Task<List<INamedObject>> GetMaterialsDocumentsPathAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить путь к группе документов по константе шаблона на доступ к библиотеке.
    /// Схема к документам ЭТМ состава.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Путь (название и идентификатор всех групп) к документам в этой схеме.</returns>
    Task<List<INamedObject>> GetMaterialsAssortmentsDocumentsPathAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать группу конструкторских документов.
    /// </summary>
    /// <param name="request">Запрос, содержащие параметры группы документа, которая будет создана.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданная группа конструкторских документов.</returns>
    Task<IDocumentGroup> CreateAsync(ICreateDocumentGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить группу конструкторских документов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении группы документов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленная группа конструкторских документов.</returns>
    Task<IDocumentGroup> UpdateAsync(IUpdateDocumentGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить группу конструкторских документов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении группы конструкторских документов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
