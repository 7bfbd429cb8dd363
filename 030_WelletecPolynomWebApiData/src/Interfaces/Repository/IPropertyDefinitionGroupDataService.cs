using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinitionGroup;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Представляет сервис данных для работы с группами свойств классификаторов.
/// </summary>
public interface IPropertyDefinitionGroupDataService : IBaseDataService<IPropertyDefinitionGroup>
{
    /// <summary>
    /// Получает группу свойств по её Uid (глобальному идентификатору).
    /// </summary>
    /// <param name="uid">Uid (глобальный идентификатор) группы свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Предоставленная группа свойств.</returns>
    Task<IPropertyDefinitionGroup> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает список всех групп свойств всех классификаторов, сгруппированных по классификаторам.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список всех групп свойств всех классификаторов, сгруппированных по классификаторам.</returns>
    Task<List<IPropertyDefinitionGroup>> GetAllInCatalogAsync(CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получение списка дочерних групп свойств заданной группы.
    /// </summary>
    /// <param name="propertyDefinitionGroupId">Идентификатор родительский группы свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Список дочерних групп свойств.</returns>
    Task<List<IPropertyDefinitionGroup>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken);

    /// <summary>
    /// Создание группы свойств.
    /// </summary>
    /// <param name="parentObject">Родительский объект.</param>
    /// <param name="groupName">Имя новой группы свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Созданная группа свойств.</returns>
    Task<IPropertyDefinitionGroup> CreateAsync(IIdentifiableObject parentObject, string groupName, CancellationToken cancellationToken);

    /// <summary>
    /// Обновление группы свойств.
    /// </summary>
    /// <param name="request">Данные для обновления группы свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Обновленная группа свойств.</returns>
    Task<IPropertyDefinitionGroup> UpdateGroupAsync(IUpdatePropertyDefinitionGroupRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удаляет группу свойств.
    /// </summary>
    /// <param name="groupId">Id группы свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Задача, представляющая операцию удаления группы свойств.</returns>
    Task DeleteGroupAsync(int groupId, CancellationToken cancellationToken);

    /// <summary>
    /// Удаляет несколько групп свойств.
    /// </summary>
    /// <param name="groupIds">Id групп свойств.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Задача, представляющая операцию удаления групп свойств.</returns>
    Task DeleteManyGroupsAsync(List<int> groupIds, CancellationToken cancellationToken);
}
