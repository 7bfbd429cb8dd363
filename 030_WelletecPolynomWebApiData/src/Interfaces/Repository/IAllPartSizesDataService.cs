using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Common;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для работы со справочником три в одном, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface IAllPartSizesDataService : IDataService<IIdentifiableObject>
{
    /// <summary>
    /// Показывает, доступна ли конструкторская информация у объекта.
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<bool> IsAvailableAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает метаданные справочника
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetClassInfoResponse> GetClassInfoAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает данные на основе конструкторских расположений и двух фильтров
    /// </summary>
    Task<IGetDataByConstructorLocationResponse> GetDataByConstructorLocation(IGetDataByConstructorLocationRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения значений фильтра.
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetFilterValuesResponse> GetFilterValuesAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Метод для получения списка фильтров справочника.
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetFilterTableResponse> GetFilterTablesAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает запись в справочнике.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<ICreateElementAllPartSizesAsync> CreateAsync(ICreateFactoryElementRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Создает запись в справочнике.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<ICreateElementAllPartSizesAsync> CreateAsync(ICreateByFiltersRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает таблицы конструкторских расположений объекта.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetAllPartSizesObjectInfo> GetObjectInfoAsync(ICreateFactoryElementRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает конструкторские расположения объекта.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetAllPartSizesObjectInfo> GetObjectInfoAsync(IGetObjectInfoByFiltersRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает массив значений указанного фильтра.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetFilteredColumnValuesResponse> GetFilteredColumnValuesAsync(IGetFilterColumnValuesRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Показывает массив фильтров справочника.
    /// </summary>
    /// <param name="request">Заполненная модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IGetFilterColumnResponse> GetFilteredColumnAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);
}
