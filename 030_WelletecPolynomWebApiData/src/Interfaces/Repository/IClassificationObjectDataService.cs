using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.ClassificationObject;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.ClassificationObject;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Клиентский прокси-сервис для работы с объектами классификации, расширяет функционал <see cref="IDataService"/>
/// </summary>
public interface IClassificationObjectDataService : IBaseDataService<IClassificationObject>
{
    /// <summary>
    /// Обновляет id класса, к которому приведен объект.
    /// </summary>
    /// <param name="request">Модель запроса обновления.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param> 
    Task UpdateClassId(IUpdateClassIdRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Возвращает объект по заданному классификационному пути
    /// </summary>
    /// <param name="location">icon-value</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IClassificationObject> GetByLocationAsync(string location, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает объект по уид
    /// </summary>
    /// <param name="uid">Уид объекта</param>
    Task<IClassificationObject> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает классификационный путь объекта
    /// </summary>
    /// <param name="identifier">Uid объекта</param>
    Task<string> GetLocationAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns object locations
    /// </summary>
    /// <param name="identifier">IGetLocationsRequest</param>
    Task<IGetLocationsResponse> GetLocationsAsync(IGetLocationsRequest identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает группы объекта классификации.
    /// </summary>
    /// <param name="identifier">Uid объекта</param>
    Task<List<IClassificationObject>> GetParentGroupsAsync(IIdentifiableObject identifier, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает список путей к объекту из мульти-классификации
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    Task<List<List<INamedObject>>> GetMultiClassificationPathsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает список групп объекта из мульти-классификации
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    Task<ILinkedElement> GetMultiClassificationElementsAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Возвращает список прав на объект классификации
    /// </summary>
    /// <param name="request">Модель запроса идентификатора объекта классификации.</param>
    Task<List<IClassificationAccessRight>> GetAccessRightsAsync(IAccessRightsRequest request, CancellationToken cancellationToken = default);
}
