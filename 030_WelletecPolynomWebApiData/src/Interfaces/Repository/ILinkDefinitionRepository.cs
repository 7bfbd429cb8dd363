using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Metadata;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий типов связей
/// </summary>
public interface ILinkDefinitionRepository : IRepository<ILink>
{
    /// <summary>
    /// Получить тип записи связи по уникальному идентификатору
    /// </summary>
    /// <param name="uid">Уникальный идентификатор типа записи связи</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Структура классификации связи <see cref="ILinkDefinition">ILinkDefinition</see></returns>
    Task<ILinkDefinition> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить тип записи связи по его коду
    /// </summary>
    /// <param name="code">Код типа записи связи</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Структура классификации связи <see cref="ILinkDefinition">ILinkDefinition</see></returns>
    Task<ILinkDefinition> GetByCodeAsync(string code, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает группу классификации типов записи связи
    /// </summary>
    /// <param name="name">Имя группы классификации связи</param>
    /// <param name="parentLinkDefGroup">Родительская классификация связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Классификация связи <see cref="IClassifiableObject">IClassifiableObject</see></returns>
    Task<IClassifiableObject> CreateLinkDefGroupAsync(string name, IIdentifiableObject parentLinkDefGroup, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать новый тип записи связи
    /// </summary>
    /// <param name="sourceName">Имя начала типа записи связи</param>
    /// <param name="destinationName">Имя конца типа записи связи</param>
    /// <param name="parentLinkDefGroup">Родительская классификация типов записи связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Структура классификации связи <see cref="ILinkDefinition">ILinkDefinition</see></returns>
    Task<ILinkDefinition> CreateLinkDefinitionAsync(string sourceName, string destinationName, IIdentifiableObject parentLinkDefGroup, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить тип записи связи
    /// </summary>
    /// <param name="request">Запрос удаления по id <see cref="IIdentifierRequest">IIdentifierRequest</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task DeleteLinkDefinitionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Запрос типа записи связи по id конца типа записи связи
    /// </summary>
    /// <param name="request">Объект запроса</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Тип записи связи <see cref="ILinkDefinition">ILinkDefinition</see></returns>
    Task<ILinkDefinition> GetByLinkDefinitionEndAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить условия сравнения для начала типа записи связи
    /// </summary>
    /// <param name="request">Запрос по id конца связи</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Список условий сравнений <see cref="IComparingConditionDefinition">IComparingConditionDefinition</see></returns>
    Task<List<IComparingConditionDefinition>> GetComparingConditionDefinitionsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить метаданные операций сравнения
    /// </summary>
    /// <param name="request">Запрос по id конца связи</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Метаданные операций сравнения</returns>
    Task<List<ICompareOperationMetadata>> GetCompareOperationsMetadataAsync(IIdentifierRequest request, CancellationToken cancellationToken = default); 

    /// <summary>
    /// Создание условия сравения
    /// </summary>
    /// <param name="linkDefinition">Объект типа записи сравнения <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="name">Имя создаваемого условия сравнения</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Условие сравнения <see cref="IComparingConditionDefinition">IComparingConditionDefinition</see></returns>
    Task<IComparingConditionDefinition> CreateComparingConditionDefinitionAsync(IIdentifiableObject linkDefinition,
        string name, CancellationToken cancellationToken = default); 

    /// <summary>
    /// Изменить условие сравнения
    /// </summary>
    /// <param name="comparingConditionDefinition">Объект изменяемого условия <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="name">Имя условия сравнения</param>
    /// <param name="code">Код условия сравнения</param>
    /// <param name="isMandatory">Обязательно ли условие сравнения</param>
    /// <param name="operation">Операция сравнения</param>
    /// <param name="options">Показывать только ведущие свойства</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Условие сравнения <see cref="IComparingConditionDefinition">IComparingConditionDefinition</see></returns>
    Task<IComparingConditionDefinition> EditComparingConditionDefinitionAsync(IIdentifiableObject comparingConditionDefinition,
        string name, string code, bool isMandatory, int operation, int options, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить свойство-квалификатор для условия сравнения
    /// </summary>
    /// <param name="comparingConditionDefinitionEndId">Id условия сравнения <see cref="int">int</see></param>
    /// <param name="propertyQualifierIdentifier">Объект свойства-квалификатора <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Свойство-квалификатор <see cref="ISearchPropertyQualifier">ISearchPropertyQualifier</see></returns>
    Task<ISearchPropertyQualifier> AddPropertyQualifierAsync(int comparingConditionDefinitionEndId,
        IIdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить свойство-квалификатор для условия сравнения
    /// </summary>
    /// <param name="comparingConditionDefinitionEndId">Id условия сравнения <see cref="int">int</see></param>
    /// <param name="propertyQualifierIdentifier">Объект свойства-квлификатора <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task RemovePropertyQualifierAsync(int comparingConditionDefinitionEndId,
        IIdentifiableObject propertyQualifierIdentifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить условие сравнения
    /// </summary>
    /// <param name="request">Запрос удаления условия сравнения по id свойства <see cref="IIdentifierRequest">IIdentifierRequest</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task RemoveComparingConditionDefinitionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Запрос типа записи связи по абсолютному коду конца типа записи связи
    /// </summary>
    /// <param name="request">Объект запроса</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Объект типа записи связи</returns>
    Task<ILinkDefinition> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken);
}
