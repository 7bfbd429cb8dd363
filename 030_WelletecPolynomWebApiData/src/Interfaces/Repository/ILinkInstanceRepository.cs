using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий записей связей
/// </summary>
public interface ILinkInstanceRepository : IRepository<ILink>
{
    /// <summary>
    /// Получить запись связи по uid
    /// </summary>
    /// <param name="uid">Уникальный uid записи связи</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Запись связи <see cref="ILinkInstance">ILinkInstance</see></returns>
    Task<ILinkInstance> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить запись связи по id
    /// </summary>
    /// <param name="linkInstanceId">id записи связи</param>
    /// <param name="typeId">тип объекта <see cref="IdentifiableObjectType">IdentifiableObjectType</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Запись связи <see cref="ILinkInstance">ILinkInstance</see></returns>
    Task<ILinkInstance> GetByIdAsync(int linkInstanceId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

    /// <summary>
    ///  Создать записи связи для нескольких элементов
    /// </summary>
    /// <param name="linkDefinitionEnd">Конец типа записи связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="element">Текущий элемент <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="elementToLinks">Список связываемых элементов <see cref="List{IIdentifiableObject}">List</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task LinkElementsAsync(IIdentifiableObject linkDefinitionEnd, IIdentifiableObject element, List<IIdentifiableObject> elementToLinks, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить записи связи
    /// </summary>
    /// <param name="linkDefinitionEnd">Конец типа записи связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="element">Текущий элемент <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="linkedElements">Список связанных элементов <see cref="List{IIdentifiableObject}">List</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task DeleteLinksAsync(IIdentifiableObject linkDefinitionEnd, IIdentifiableObject element, List<IIdentifiableObject> linkedElements, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать связи записи связи на концепции
    /// </summary>
    /// <param name="linkInstance">Запись связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="concepts">Концепции <see cref="List{IIdentifiableObject}">List</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task AddConceptsAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> concepts, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить связь записи связи на концепцию
    /// </summary>
    /// <param name="linkInstance">Запись связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="concept">Концепция <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task DeleteConceptAsync(IIdentifiableObject linkInstance, IIdentifiableObject concept, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создать записи значения свойств для записи связи
    /// </summary>
    /// <param name="linkInstance">Запись связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="propertyDefinitions">Определения свойства записи связи <see cref="List{IIdentifiableObject}">List</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task AddPropertiesAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> propertyDefinitions, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Удалить записи значения свойств для записи связи
    /// </summary>
    /// <param name="linkInstance">Запись связи <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="propertyDefinitions">Определения свойства записи связи <see cref="List{IIdentifiableObject}">List</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns><see cref="Task">Task</see></returns>
    Task DeletePropertiesAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> propertyDefinitions, CancellationToken cancellationToken = default);
}
