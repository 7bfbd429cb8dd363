using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Репозиторий для работы с деревом избранного
    /// </summary>
    public interface IFavoritesTreeRepository : IRepository<ITreeNode>
    {
        /// <summary>
        /// Получает корневые узлы дерева избранного
        /// </summary>
        /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве избранного</param>
        /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена</param>
        /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Корневые узлы дерева избранного</returns>
        Task<IPaginatedList<IFavoritesTreeNode>> GetFavoritesTreeAsync(FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получение узла дерева избранного
        /// </summary>
        /// /// <param name="nodeObject">Объект платформы <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Узел объекта в дереве избранного <see cref="IFavoritesTreeNode">IFavoritesTreeNode</see></returns>
        Task<IFavoritesTreeNode> GetFavoritesTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получает узлы дерева избранного
        /// </summary>
        /// <param name="nodeObject">Родительский узел дерева избранного <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
        /// <param name="pageNumber">Требуемая страница списка (базовая страница - 1)</param>
        /// <param name="pageSize">Ограничение количества объектов списка на странице</param>
        /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве избранного <see cref="FavoritesTreeOptions">FavoritesTreeOptions</see></param>
        /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена</param>
        /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список узлов дерева избранного <see cref="IFavoritesTreeNode">IFavoritesTreeNode</see></returns>
        Task<IPaginatedList<IFavoritesTreeNode>> GetFavoritesTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, FavoritesTreeOptions options = FavoritesTreeOptions.ShowFavorites, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    }
}
