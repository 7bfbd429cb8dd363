using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Представляет сервис данных поиска по свойствам.
/// </summary>
public interface IPropertySearchDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Получает условие поиска по умолчанию.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Условие поиска по умолчанию.</returns>
    Task<ISearchCondition> GetDefaultSearchConditionAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает групповое или единичное условие поиска.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Запрошенное условие поиска.</returns>
    Task<ISearchCondition> GetSearchConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает сравниваемые свойства по условию поиска.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список условий сравнения свойств.</returns>
    Task<List<IComparingCondition>> GetComparingConditions(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает результат поиска в виде списка элементов для скоупа владельца.
    /// </summary>
    /// <param name="ownerScope">Скоуп владельца.</param>
    /// <param name="condition">Условие поиска.</param>
    /// <param name="values">Введённые пользователем значения полей условия поиска.</param>
    /// <param name="pageNumber">Номер отображаемой страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="fastSearch">Признак необходимости производить быстрый поиск.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Нумерованный список найденных результатов.</returns>
    Task<IPaginatedList<IPropertySearchResultObject>> GetSearchResultAsync(IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber, int pageSize, bool fastSearch = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает результат поиска в виде списка элементов для области.
    /// </summary>
    /// <param name="groupedOwnerScope">Сгруппированный по типу скоупов объект скоупов владельцев свойств.</param>
    /// <param name="condition">Условие поиска.</param>
    /// <param name="values">Введённые пользователем значения полей условия поиска.</param>
    /// <param name="pageNumber">Номер отображаемой страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="fastSearch">Признак необходимости производить быстрый поиск.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Нумерованный список найденных результатов.</returns>
    Task<IPaginatedList<IPropertySearchResultObject>> GetComplexOwnerScopeSearchResultAsync(IGroupedPropertyOwnerScope groupedOwnerScope,
        IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber, 
        int pageSize, bool fastSearch = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает результат поиска по идентификатору.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный результат поиска.</returns>
    Task<IPropertySearchResultObject> GetSearchResultItemAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Сохраняет условие поиска.
    /// </summary>
    /// <param name="name">Имя.</param>
    /// <param name="ownerScope">Скоуп владельца, на содержимое которого производится поиск.</param>
    /// <param name="condition">Условие поиска.</param>
    /// <param name="values">Ввод значений условия поиска.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task SaveSearchConditionsAsync(string name, IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список сохраненных условий поиска.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Список сохраненных условий поиска.</returns>
    Task<List<INamedObject>> GetStoredConditionsListAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает сохраненное условие поиска и список объектов владельца поиска.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Сохраненное условие поиска и список объектов владельца поиска.</returns>
    Task<IStoredCondition> GetStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаляет сохраненное условие поиска.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task DeleteStoredConditionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список элементов, находящихся в двойной совместимости с заданным элементом по определению свойства-ссылки.
    /// </summary>
    /// <param name="elementId">Идентификатор элемента, в двойной совместимости с которым ищутся другие элементы.</param>
    /// <param name="linkDefinitionEndId">Id обратного определения свойства-ссылки с которым совместимы искомые элементы.</param>
    /// <param name="pageNumber">Номер отображаемой страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Нумерованный список найденных результатов.</returns>
    Task<IPaginatedList<IPropertySearchResultObject>> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, int pageNumber,
        int pageSize, CancellationToken cancellationToken = default);
}
