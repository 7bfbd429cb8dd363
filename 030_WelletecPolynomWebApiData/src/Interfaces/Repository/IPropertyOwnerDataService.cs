using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.PropertyOwner;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.PropertyOwner;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Представляет сервис данных для владельцев свойств — как основы сущностей моделей, так и всех классификаторов, у которых могут быть свойства.
/// </summary>
public interface IPropertyOwnerDataService : IDataService<IProperty>
{
    /// <summary>
    /// Получает владельца свойств (<see cref="IPropertyOwnerResponse"/>) с его обобщенной структурой свойств,
    /// а также с учетом параметров, которые позволяют инициализировать обобщенную структуру свойств владельца свойств.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный владелец свойств (<see cref="IPropertyOwnerResponse"/>).</returns>
    Task<IPropertyOwnerResponse> GetByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает владельца свойств (<see cref="IPropertyOwnerResponse"/>) с его обобщенной структурой свойств,
    /// а также с учетом параметров, которые позволяют инициализировать обобщенную структуру свойств владельца свойств.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Найденный владелец свойств (<see cref="IPropertyOwnerResponse"/>).</returns>
    Task<IPropertyOwnerResponse> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает владельца свойств (<see cref="IPropertyOwnerResponse"/>) с его обобщенной структурой свойств
    /// по указанной локации.
    /// </summary>
    /// <param name="location">Локация владельца свойств.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции</param>
    /// <returns>Найденный владелец свойств (<see cref="IPropertyOwnerResponse"/>).</returns>
    Task<IPropertyOwnerResponse> GetByLocationAsync(string location, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение свойства.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Запрошенное свойство (<see cref="IPropertyResponse"/>).</returns>
    Task<IPropertyResponse> GetPropertyAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение свойств всех непустых групп свойств.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Владелец свойств с загруженными непустыми свойствами некоторых групп.</returns>
    Task<IPropertyOwnerResponse> GetPropertiesAsync(IGetPropertiesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение свойств из определённой группы.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Свойства указанной группы.</returns>
    Task<IGetPropertiesByGroupResponse> GetByGroupAsync(IGetPropertiesByGroupRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Реализация определённого элемента для объекта.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Задача, представляющая текущую операцию.</returns>
    Task Realizes(IRealizesRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Получение значения связанного свойства для указанного владельца свойств.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Задача, представляющая текущую операцию.</returns>
    Task<IPropertyValueContainer> GetLinkedPropertyPreviewAsync(IGetLinkedPropertyRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение изображения для плитки.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Задача, представляющая текущую операцию.</returns>
    Task<string> GetTileImage(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение имени файла бинарного контента свойства.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Имя предоставленного файла.</returns>
    Task<string> GetBinaryContentFileNameAsync(IGetPropertyRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Пересчёт формул свойств группы.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task ReevaluateGroupFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Пересчитывает формулы свойств элемента.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Владелец свойств с пересчитанными формулами свойств.</returns>
    Task<IPropertyOwnerResponse> ReevaluateElementFormulasAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавление строки в свойство-таблицу.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task AddTableRowAsync(IAddTablePropertyRowRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Удаление строки в свойство-таблице.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task RemoveTableRowAsync(IRemoveTablePropertyRowRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Замена строки в свойстве-таблице.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    Task ReplaceTableRowAsync(IReplaceTablePropertyRowRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Установка значений свойствам владельца.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Результат установки значений свойствам.</returns>
    Task<ISetPropertyValuesResponse> SetPropertyValuesAsync(ISetPropertyValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Установка значений свойств-таблиц.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task SetTablePropertyValuesAsync(ISetTablePropertyValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Установка значений свойств-ссылок.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task SetLinkedPropertyValuesAsync(ISetLinkedPropertyValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Установка формул свойств владельца.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции</param>
    Task SetFormulaPropertyValuesAsync(ISetFormulaPropertyValueRequest request, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Вызывает внешнюю формулу.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task<IPropertyResponse> SetExternalFormulaAsync(ISetExternalFormulaRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удаление из владельца переданного списка указанных собственных свойств.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task RemoveManyOwnPropertiesAsync(IRemoveManyOwnPropertiesRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Добавление к владельцу собственных свойств из переданного списка.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task AddManyOwnPropertiesAsync(IAddManyToRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Удаление из владельца переданного списка указанных собственных концепций.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task RemoveManyOwnConceptsAsync(IRemoveManyOwnConceptsRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Добавление к владельцу собственных концепций из переданного списка.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task AddManyOwnConceptsAsync(IAddManyToRequest request, CancellationToken cancellationToken);
}
