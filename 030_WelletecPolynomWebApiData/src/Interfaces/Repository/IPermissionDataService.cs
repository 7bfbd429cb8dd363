using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Repository.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис даных для работы с правами пользователей
    /// </summary>
    public interface IPermissionDataService : IBaseDataService<IPermission>
    {
        /// <summary>
        /// Поиск всех прав
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Коллекция прав</returns>
        Task<List<IPermission>> GetAllAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Поиск по текущему пользователю
        /// </summary>
        /// <param name="cancellationToken"></param>
        /// <returns>Коллекция прав текущего пользователя</returns>
        Task<List<IPermission>> GetByLoginAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Поиск списка элементов по идентификатору права
        /// </summary>
        /// <param name="permissionId">Идентификатор права</param>
        /// <param name="typeId">Тип объектов из модели</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Коллекция прав</returns>
        Task<List<IPermissionItem>> GetItemsById(int permissionId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Создать новое право
        /// </summary>
        Task<IPermission?> CreateAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Обновить право
        /// </summary>
        Task<IPermission> UpdateAsync(IUpdatePermissionRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Удалить право
        /// </summary>
        /// <param name="permissionId">Идентификатор права</param>
        /// <param name="cancellationToken"></param>
        Task DeleteAsync(int permissionId, CancellationToken cancellationToken = default);
    }
}
