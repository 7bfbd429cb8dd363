using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Concept;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для работы с Концептами, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface IConceptDataService : IBaseDataService<IConcept>
{
    /// <summary>
    /// Метод для получения списка присвоенных концептов.
    /// </summary>
    /// <param name="request">Модель запроса получения списка присвоенных концептов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IAppointedConceptsResponse> GetByConceptAppointerAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Метод для получения значения направления сортировки.
    /// </summary>
    /// <param name="request">Модель запроса получения списка присвоенных концептов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<bool> GetOrderDirectionAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Метод для получения концепта по уид
    /// </summary>
    /// <param name="request">Модель запроса поиска по уиду</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения концепта по коду
    /// </summary>
    /// <param name="request">Модель запроса поиска по коду</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> GetByCodeAsync(IGetByCodeRequest request, CancellationToken cancellationToken);

    /// <summary>
    ///  Метод для получения списка концептов.
    /// </summary>
    /// <param name="request">Б<see cref="IGetAllConceptsRequest"/>.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns><see cref="IPaginatedList{IConcept}"/></returns>
    Task<PaginatedList<IConcept>> GetAllAsync(IGetAllConceptsRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка источников свойств.
    /// </summary>
    /// <param name="request">Модель запроса получения списка присвоенных концептов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetPropertySourcesAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка классов, присвоивших концепт.
    /// </summary>
    /// <param name="request">Модель запроса получения списка классов, присвоивших концепт.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetAppointersAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка источников свойств концепта.
    /// </summary>
    /// <param name="request">Модель запроса получения списка источников свойств концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetConceptPropertySourcesAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка подконцептов концепта.
    /// </summary>
    /// <param name="request">Модель запроса получения списка подконцептов концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetSubConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка суперконцептов для переданного идентификатора.
    /// </summary>
    /// <param name="request">Модель запроса получения списка суперконцептов концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetAllSuperConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка всех подконцептов концепта, переданного в {IdenifierRequest}.
    /// </summary>
    /// <param name="request">Модель запроса получения списка суперконцептов концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetAllSubConceptsAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения списка классов, использующих концепт, переданный в {IdenifierRequest}.
    /// </summary>
    /// <param name="request">Модель запроса получения списка классов, использующих концепт.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<List<IIdentifiableObject>> GetStatisticAsync(IIdentifierRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для создания концепта.
    /// </summary>
    /// <param name="request">Модель запроса создания концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> CreateAsync(ICreateConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для установки значения направления сортировки.
    /// </summary>
    /// <param name="request">Модель запроса получения списка присвоенных концептов.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns><see cref="IAppointedConceptsResponse"/></returns>
    Task<IAppointedConceptsResponse> SetOrderDirectionAsync(ISetOrderDirectionConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для назначения концепта.
    /// </summary>
    /// <param name="request">Модель запроса назначения концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IAppointedConceptsResponse> AddAppointedConceptAsync(IAddAppointedConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для удаления назначенного концепта.
    /// </summary>
    /// <param name="request">Модель запроса удаления назначенного концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task RemoveAppointedConceptAsync(IRemoveAppointedConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для перевода назначенного концепта в состояние унаследован (если флаг выставлен в true), либо не унаследованно (если false).
    /// </summary>
    /// <param name="request">Модель запроса установки флага наследования для назначенного концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task SetInheritableAsync(ISetInheritableConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для перевода назначенного концепта в состояние обязателен (если флаг выставлен в true), либо опционален (если false).
    /// </summary>
    /// <param name="request">Модель запроса установки флага обязательности для назначенного концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task SetMandatoryAsync(ISetMandatoryConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для перевода назначенного концепта в состояние по умолчанию в отключено (если флаг выставлен в true), либо включено (если false).
    /// </summary>
    /// <param name="request">Модель запроса установки флага выключен для назначенного концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task SetDisabledAsync(ISetDisabledConceptRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для обновления назначенного концепта/>.
    /// </summary>
    /// <param name="request">Модель запроса назначения концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task UpdatePositionsAsync(IAppointedConceptsOrderRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения концепта по идентификатору.
    /// </summary>
    /// <param name="request">Модель запроса получения концепта.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> GetConceptByIdAsync(IGetByIdRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод для получения концепта по абсолютному коду.
    /// </summary>
    /// <param name="request">Модель запроса поиска по абсолютному коду</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> GetByAbsoluteCodeAsync(IGetByAbsoluteCodeRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Метод создания нового concept как own.
    /// </summary>
    /// <param name="request">Модель, описывающая создаваемый concept.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IConcept> GetConceptAsOwnAsync(IGetConceptAsOwnRequest request, CancellationToken cancellationToken);
}
