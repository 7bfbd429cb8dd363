using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис, предоставляющий информацию об объектах, идентифицированных, как дубликаты.
/// </summary>
public interface IDuplicateDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Получить список дубликатов для конкретного объекта, на основе параметров поиска элементов, документов и центров обработки данных.
    /// </summary>
    /// <param name="ownerScope">Объект, в пределах которого должен осуществиться поиск дубликатов.</param>
    /// <param name="sourceElement">Исходный объект, для которого ведется поиск дубликатов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция информации об объектах, которые являются дубликатами.</returns>
    Task<List<ISearchDuplicateItem>> GetDuplicateSearchResultAsync(IIdentifiableObject ownerScope, IIdentifiableObject sourceElement, CancellationToken cancellationToken = default);

    /// <summary>
    /// Заменить дубликаты. Переставить документы и ссылки, удалить дубликаты.
    /// </summary>
    /// <param name="items">Дубликаты, которые необходимо заменить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task ReplaceDuplicatesAsync(List<IDuplicateObjectItem> items, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Объединить дубликаты. Объеденить переданные сущности с сущностью-источником.
    /// </summary>
    /// <param name="values">Объект являющийся источником объединения.</param>
    /// <param name="elements">Дубликаты-элементы для объединения.</param>
    /// <param name="properties">Дубликаты-свойства для объединения.</param>
    /// <param name="documents">Дубликаты-документы для объединения.</param>
    /// <param name="links">Дубликаты-ссылки для объединения.</param>
    /// <param name="viewPoints">Дубликаты-запоминаемые размещения для объединения.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task JoinDuplicatesAsync(
        IAblePropertyValues values,
        List<IDuplicateObjectItem> elements,
        List<IJoinPropertyItem> properties,
        List<IDuplicateObjectItem> documents,
        List<IJoinLinkItem> links,
        List<IDuplicateObjectItem> viewPoints,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить дубликаты. Удалить объекты из дубликатов.
    /// </summary>
    /// <param name="items">Дубликаты, которые необходимо удалить.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task DeleteDuplicatesAsync(List<IDuplicateObjectItem> items, CancellationToken cancellationToken = default);
}
