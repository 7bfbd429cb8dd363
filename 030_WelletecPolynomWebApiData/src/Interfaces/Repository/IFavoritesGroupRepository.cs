using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Favorites;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Favourites group repository. GetAllAsync returns only shallow group objects with no items or
    /// nested groups, so use GetByGroupAsync when contents are needed. In GetByGroupAsync a null id
    /// in the request yields the list of all groups instead of one group's children. Create and
    /// update requests carry a name and/or a parent group id, so either may be absent. DeleteAsync
    /// removes one group by id and DeleteManyAsync removes several in one call.
    /// </summary>
    public interface IFavoritesGroupRepository : IBaseRepository<IFavoritesGroup>
    {
        /// <summary>
        /// Получить группу по Uid
        /// </summary>
        /// <param name="request">Запрос получения с заданным uid</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Группа избранного</returns>
        Task<IFavoritesGroup> GetByUidAsync(IGetByUidRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить мок объекты всех групп избранного
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список избранного (не возвращает элементы(избанные) и вложенные группы)</returns>
        Task<List<IFavoritesGroup>> GetAllAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить группу избранного
        /// </summary>
        /// <param name="request">Запрос получения своего id или id родительской группы (если null - возвращает список все групп избранного)</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список избранного</returns>
        Task<List<IFavoritesGroup>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Создать группу избранного
        /// </summary>
        /// <param name="request">Запрос создания группы избранного - имя и/или id родительской группы</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Созданная группа избранного</returns>
        Task<IFavoritesGroup> CreateAsync(ICreateFavoritesGroupRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Обновить группу
        /// </summary>
        /// <param name="request">Запрос обновления группы избранного - имя и/или id родительской группы</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Обновленная группа избранного</returns>
        Task<IFavoritesGroup> UpdateAsync(IUpdateFavoritesGroupRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Удалить группу
        /// </summary>
        /// <param name="request">Запрос удаления. Id группы избранного</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Task</returns>
        Task DeleteAsync(IDeleteRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Удаление нескольких групп избранного
        /// </summary>
        /// <param name="request">Запрос удаления. </param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Task</returns>
        Task DeleteManyAsync(IDeleteManyRequest request, CancellationToken cancellationToken);
    }
}
