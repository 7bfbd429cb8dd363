using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к таблицам
/// </summary>
public interface ITableDataService : IDataService<ITable>
{
    /// <summary>
    /// Получение таблицы
    /// </summary>
    /// <param name="request">Запрос на получение таблицы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Таблица</returns>
    Task<ITable> GetTableAsync(IGetTableRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение списка возможных значений для фильтра
    /// </summary>
    /// <param name="request">Запрос на получение списка возможных значений фильтра</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список возможных значений фильтра по идентификатору фильтра и справочнику с результатами фильтрации (набор идентификаторов объектов, удовлетворяющих условиям)</returns>
    Task<IPropertyValueContainer> GetFilterValues(IGetFilterValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение информации о колонках таблицы
    /// </summary>
    /// <param name="request">Запрос на получение информации о колонках таблицы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Информация о колонках таблицы</returns>
    Task<IGetColumnsInfoResponse> GetColumnsInfoAsync(IGetColumnsInfoRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Восстановление настроек пользователя 
    /// </summary>
    /// <param name="request">Запрос на сброс настройки пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task ResetUserSettingsAsync(IResetSettingsForUserRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение текущих настроек таблицы
    /// </summary>
    /// <param name="request">Запрос на получение настроек таблицы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IHierarchicalTableSettings> GetSettingsAsync(IGetTableSettingsRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Задать отображаемые колонки для текущего пользователя
    /// </summary>
    /// <param name="request">Запрос на обновлениие отображаемых колонок для текущего пользователя</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task UpdateColumnsForUserAsync(IUpdateColumnsForUserRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Сохранить настройки таблицы, переопределяющие наследуемые
    /// </summary>
    /// <param name="request">Запрос на сохранения настроек таблицы, переопределяющих наследование</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task<IHierarchicalTableSettings> SetOverrideTableSettingsAsync(ISetOverrideSettingRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Установить наследование настроек в точке 
    /// </summary>
    /// <param name="request">Запрос на установку наследования настроек в точке</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task SetTableSettingsInheritanceAsync(ISetInheritanceSettings request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Добавить в пользовательские настройки возможность показа колонки
    /// </summary>
    /// <param name="request">Запрос на добавление типа колонки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Настройки таблицы</returns> 
    Task<IHierarchicalTableSettings> CreateTableColumnDefinitionAsync(ICreateTableColumnDefinitionRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Удалить у пользовательских настроек возможность показа колонки
    /// </summary>
    /// <param name="request">Запрос на удаление типа колонки</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task DeleteTableColumnDefinitionAsync(IDeleteTableColumnDefinitionRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить порядок отображения колонок таблицы
    /// </summary>
    /// <param name="request">Запрос на обновление порядка отображения колонок таблицы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task UpdatePositionOfColumnsAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить порядок отображения колонок таблицы для пользователя
    /// </summary>
    /// <param name="request">Запрос на обновление порядка отображения колонок таблицы</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task UpdatePositionOfColumnsForUserAsync(IUpdatePositionOfColumnsRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Обновить единицу измерения колонки таблицы
    /// </summary>
    /// <param name="request">Запрос на обновление единицы измерения</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    Task UpdateMeasureUnitOfColumnAsync(IUpdateMeasureUnitOfColumnRequest request, CancellationToken cancellationToken = default);

}
