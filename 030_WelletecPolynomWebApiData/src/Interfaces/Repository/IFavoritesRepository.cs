using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Favorites;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Репозиторий для работы с избранным.
    /// </summary>
    public interface IFavoritesRepository : IRepository<INamedObject>
    {
        /// <summary>
        /// Получить избранное по группе
        /// </summary>
        /// <param name="request">Запрос получения избранного - id группы избранного</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список избранного</returns>
        Task<List<IFavoritesItem>> GetByGroupAsync(IIdentifierRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Получить избранное по каталогу
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список избранного</returns>
        Task<List<IFavoritesItem>> GetByCatalogAsync(CancellationToken cancellationToken);

        /// <summary>
        /// Добавить в избранное
        /// </summary>
        /// <param name="request">Запрос добавления в избранное - id группы избранного и id добавляемого объекта</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Новый избранноый элемент</returns>
        Task<IFavoritesItem> AddAsync(IAddToRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Добавить в избранное
        /// </summary>
        /// <param name="request">Запрос добавления в избранное многих объектов</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список созданных элементов избранного</returns>
        Task<List<IFavoritesItem>> AddManyAsync(IAddManyToRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Удалить объект из избранного по местоположению, например ControlGroup.111
        /// </summary>
        /// <param name="request">id объекта, который находится в сете избранного</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Task</returns>
        Task RemoveAsync(IIdentifierRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Удаление объектов избранного
        /// </summary>
        /// <param name="request">Запрос удаления. Массив id удаляемых элементов избранного</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Task</returns>
        Task RemoveManyAsync(IRemoveManyRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Переместить объект в другую группу
        /// </summary>
        /// <param name="request">запрос перемещения в другую группу - id группы и id объекта, который необходимо переместить</param>
        Task MoveToGroupAsync(IMoveToRequest request, CancellationToken cancellationToken);

        /// <summary>
        /// Проверка на вхождение объекта в избранное
        /// </summary>
        /// <param name="request">запрос проверки вхождения объекта в избранное - id группы и id объекта для проверки</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>True, если объект в избранном. False в противном случае</returns>
        Task<bool> IsInFavoritesAsync(IIdentifierRequest request, CancellationToken cancellationToken = default);
    }
}
