using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Statistics;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Element;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис данных по группе конструкторских элементов.
/// </summary>
public interface IElementGroupDataService : ILocateableDataService<IElementGroup>
{
    /// <summary>
    /// Получить группу конструкторских элементов по идентификатору записи.
    /// </summary>
    /// <param name="uid">Uid группы конструкторских элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Группа конструкторских элементов.</returns>
    Task<IElementGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние группы конструкторских элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор группы, дочерние группы которой требуется получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Дочерние группы требуемой группы.</returns>
    Task<List<IElementGroup>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить группы конструкторских элементов в каталоге.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор каталога, группы конструкторских элементов из которого необходимо получить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Группы конструкторских элементов.</returns>
    Task<List<IElementGroup>> GetByCatalogAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить количество элементов в конкретной группе, включая подгруппы.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор группы элементов, которая будет осуществляться подсчет.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Количество элементов.</returns>
    Task<int> GetElementsCount(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить статистику по документам, элементам и вложенным группам.
    /// </summary>
    /// <param name="request">Запрос, содержащий идентификатор требуемой группы.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Статистика.</returns>
    Task<IGroupStatistics> GetStatisticsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать группу конструкторских элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащие параметры группы элемента, которая будет создана.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Созданная группа конструкторских элементов.</returns>
    Task<IElementGroup> CreateAsync(ICreateElementGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить группу конструкторских элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об обновлении группы элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Обновленная группа конструкторских элементов.</returns>
    Task<IElementGroup> UpdateAsync(IUpdateElementGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить группу конструкторских элементов.
    /// </summary>
    /// <param name="request">Запрос, содержащий информацию об удалении группы конструкторских элементов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken = default);
}
