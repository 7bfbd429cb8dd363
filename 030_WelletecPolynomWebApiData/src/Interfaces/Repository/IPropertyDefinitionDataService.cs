using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyDefinition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы со свойствами
    /// </summary>
    public interface IPropertyDefinitionDataService : IBaseDataService<IPropertyDefinitionWithItems>
    {
        /// <summary>
        /// Получить определение свойства по идентификатору
        /// </summary>
        /// <param name="uid">Идентификатор определения свойства</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IPropertyDefinitionWithItems?> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить определение свойства по коду
        /// </summary>
        /// <param name="code">Код определения свойства</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IPropertyDefinitionWithItems?> GetByCodeAsync(string code, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить все определения свойств по идентификатору группы
        /// </summary>
        /// <param name="propertyDefinitionGroupId">Идентификатор группы свойств</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<List<IPropertyDefinition>> GetByGroupAsync(int propertyDefinitionGroupId, CancellationToken cancellationToken);

        /// <summary>
        /// Создать определение
        /// </summary>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="typeId">Тип свойства</param>
        /// <param name="name">Имя</param>
        /// <param name="description">Описание</param>
        /// <param name="code">Код</param>
        /// <param name="measureEntityId">Единица измерения</param>
        /// <param name="cancellationToken"></param>
        Task<IPropertyDefinition?> CreateAsync(
            int groupId,
            IdentifiableObjectType typeId,
            string name,
            string description,
            string code,
            int? measureEntityId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Изменить определение
        /// </summary>
        /// <param name="objectId">Идентификатор свойства</param>
        /// <param name="typeId">Тип свойства</param>
        /// <param name="type">Тип определения свойства</param>
        /// <param name="name">Имя</param>
        /// <param name="description">Описание</param>
        /// <param name="code">Код</param>
        /// <param name="measureEntityId">Единица измерения</param>
        /// <param name="cancellationToken"></param>
        Task<IPropertyDefinition?> UpdateAsync(
            int objectId,
            IdentifiableObjectType typeId,
            PropertyType? type,
            string name,
            string description,
            string code,
            int? measureEntityId,
            CancellationToken cancellationToken);

        /// <summary>
        /// Удалить определение
        /// </summary>
        /// <param name="propertyDefinitionId">Идентификатор определения свойства</param>
        /// <param name="cancellationToken"></param>
        Task DeleteAsync(IIdentifiableObject propertyDefinitionId, CancellationToken cancellationToken);

        /// <summary>
        /// Добавить элемент в допустимые значения
        /// </summary>
        /// <param name="identifier">Определение свойства</param>
        /// <param name="stringValue">Строковое значение</param>
        /// <param name="integerValue">Целочисленное значение</param>
        /// <param name="doubleValue">Вещественное значение</param>
        /// <param name="boolValue">Булевое значение</param>
        /// <param name="description">Описание</param>
        /// <param name="cancellationToken"></param>
        Task AddItemAsync(
            IIdentifiableObject identifier,
            string? stringValue,
            int? integerValue,
            double? doubleValue,
            bool? boolValue,
            string? description,
            CancellationToken cancellationToken);

        /// <summary>
        /// Удалить элемент из допустимых значений
        /// </summary>
        /// <param name="identifier">Определение свойства</param>
        /// <param name="stringValue">Строковое значение</param>
        /// <param name="integerValue">Целочисленное значение</param>
        /// <param name="doubleValue">Вещественное значение</param>
        /// <param name="boolValue">Булевое значение</param>
        /// <param name="cancellationToken"></param>
        Task RemoveItemAsync(
            IIdentifiableObject identifier,
            string? stringValue,
            int? integerValue,
            double? doubleValue,
            bool? boolValue,
            CancellationToken cancellationToken);

        /// <summary>
        /// Добавить колонку
        /// </summary>
        /// <param name="identifier">Определение свойства</param>
        /// <param name="columnIdentifier">Идентификатор значения колонки</param>
        /// <param name="cancellationToken"></param>
        Task AddColumnAsync(
            IIdentifiableObject identifier,
            IIdentifiableObject columnIdentifier,
            CancellationToken cancellationToken);

        /// <summary>
        /// Удалить колонку
        /// </summary>
        /// <param name="identifier">Определение свойства</param>
        /// <param name="columnIdentifier">Идентификатор значения колонки</param>
        /// <param name="cancellationToken"></param>
        Task RemoveColumnAsync(
            IIdentifiableObject identifier,
            IIdentifiableObject columnIdentifier,
            CancellationToken cancellationToken);

        /// <summary>
        /// Обновить колонку
        /// </summary>
        /// <param name="request">Запрос на обновление колонки</param>
        /// <param name="cancellationToken"></param>
        Task UpdateColumnAsync(
            IUpdateColumnRequest request,
            CancellationToken cancellationToken);

        /// <summary>
        /// Проверить возможность перемещения определения свойства
        /// </summary>
        /// <param name="objectIdentifier">Идентификатор определения свойства</param>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="cancellationToken"></param>
        Task<bool> CanMoveToGroupAsync(IIdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken);

        /// <summary>
        /// Переместить определение свойства
        /// </summary>
        /// <param name="objectIdentifier">Идентификатор определения свойства</param>
        /// <param name="groupId">Идентификатор группы</param>
        /// <param name="cancellationToken"></param>
        Task MoveToGroupAsync(IIdentifiableObject objectIdentifier, int groupId, CancellationToken cancellationToken);

        /// <summary>
        /// Получить информацию об использовании определения свойства
        /// </summary>
        /// <param name="objectId">Идентификатор определения свойства</param>
        /// <param name="typeId">Тип определения свойства</param>
        /// <param name="cancellationToken"></param>
        Task<IPropertyDefinitionUsage> GetPropertyDefinitionUsageAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken);

        /// <summary>
        /// Получить определение свойства по его абсолютному коду
        /// </summary>
        Task<IPropertyDefinition?> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Получить определение свойства и его дочерние элементы по имени
        /// </summary>
        Task<IPropertyDefinitionWithItems?> GetByNameAsync(IGetByNameRequest request, CancellationToken cancellationToken);
    }
}
