using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Контракт работы с данными дубликатов в подсистеме дашборд.
/// </summary>
public interface IDuplicateRepository : IRepository<IIdentifiableObject>
{
    /// <summary>
    /// Получить все подходящие элементы исходного элемента.
    /// </summary>
    /// <param name="ownerScope">Область поиска.</param>
    /// <param name="sourceElement">Исходный элемент.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Результат поиска.</returns>
    Task<List<ISearchDuplicateItem>> GetDuplicateSearchResultAsync
    (
        IIdentifiableObject ownerScope,
        IIdentifiableObject sourceElement,
        CancellationToken cancellationToken = default
    );

    /// <summary>
    /// Замена дубликатов.
    /// </summary>
    /// <param name="items">Искомые значения.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task ReplaceDuplicatesAsync
    (
        List<IDuplicateObjectItem> items,
        CancellationToken cancellationToken = default
    );

    /// <summary>
    /// Соединение дубликатов.
    /// </summary>
    /// <param name="values">Дубликат и выбранные значения.</param>
    /// <param name="elements">Дубликаты обрабатываемых элементов.</param>
    /// <param name="properties">Дубликаты обрабатываемых свойств.</param>
    /// <param name="documents">Дубликаты обрабатываемых документов.</param>
    /// <param name="links">Дубликаты обрабатываемых связей ЭЭИ.</param>
    /// <param name="viewPoints">Дубликаты обрабатываемых видов.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task JoinDuplicatesAsync(
        IAblePropertyValues values,
        List<IDuplicateObjectItem> elements,
        List<IJoinPropertyItem> properties,
        List<IDuplicateObjectItem> documents,
        List<IJoinLinkItem> links,
        List<IDuplicateObjectItem> viewPoints,
        CancellationToken cancellationToken = default
    );

    /// <summary>
    /// Удаление дубликатов.
    /// </summary>
    /// <param name="items">Удаляемые значения.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task DeleteDuplicatesAsync
    (
        List<IDuplicateObjectItem> items,
        CancellationToken cancellationToken = default
    );
}
