using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.LinkInstance;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для <see cref="ILinkInstance"/>
    /// </summary>
    public interface ILinkInstanceDataService: IDataService<ILink>
    {
        /// <summary>
        /// Найти связанный экземпляр по UId
        /// </summary>
        Task<ILinkInstance?> GetByUidAsync(string uid, CancellationToken cancellationToken = default);

        /// <summary>
        /// Найти связанный экземпляр по идентификатору
        /// </summary>
        Task<ILinkInstance?> GetByIdAsync(int linkInstanceId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить детальную информацию по связанному экземпляру
        /// </summary>
        Task<IGetDetailedInfoResponse> GetDetailedInfoAsync(IGetDetailedInfoRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Связать объекты
        /// </summary>
        Task<List<IIdentifiableObject>> LinkElementsAsync(
            IIdentifiableObject linkDefinitionEnd,
            IIdentifiableObject element,
            List<IIdentifiableObject> elementToLinks,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Привязать материалы ассортименты к объекту
        /// </summary>
        Task LinkMaterialsAssortmentsAsync(
            IIdentifiableObject linkDefinitionEnd,
            IIdentifiableObject element,
            List<IIdentifiableObject> elementToLinks,
            IIdentifiableObject document,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Привязать материалы ассортименты к объекту
        /// </summary>
        Task LinkMaterialsAssortmentsAsync(
            IIdentifiableObject element,
            List<IIdentifiableObject> elementToLinks,
            IIdentifiableObject document,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить связи с объектом
        /// </summary>
        Task DeleteLinksAsync(
            IIdentifiableObject linkDefinitionEnd,
            IIdentifiableObject element,
            List<IIdentifiableObject> linkedElements,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Связать объект с понятиями
        /// </summary>
        Task AddConceptsAsync(IIdentifiableObject linkInstance, List<IIdentifiableObject> concepts, CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить связь объекта с понятием
        /// </summary>
        Task DeleteConceptAsync(IIdentifiableObject linkInstance, IIdentifiableObject concept, CancellationToken cancellationToken = default);

        /// <summary>
        /// Добавить свойства в связанный экземпляр
        /// </summary>
        /// <param name="linkInstance">Объект (экземпляр связи)</param>
        /// <param name="propertyDefinitions">Список свойств для добавления</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task AddPropertiesAsync(
            IIdentifiableObject linkInstance, 
            List<IIdentifiableObject> propertyDefinitions, 
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить свойства со связанного экземпляра
        /// </summary>
        /// <param name="linkInstance">Объект (экземпляр связи)</param>
        /// <param name="propertyDefinitions">Список свойств для удаления</param>
        /// <param name="cancellationToken">Токен отмены</param>
        Task DeletePropertiesAsync(
            IIdentifiableObject linkInstance, 
            List<IIdentifiableObject> propertyDefinitions, 
            CancellationToken cancellationToken = default);
    }
}
