using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Интерфейс для доступа к данным дерева структуры
/// </summary>
public interface ISecurityTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получение корневых узлов дерева структуры
    /// </summary>
    /// <param name="pageNumber">Номер страницы</param>
    /// <param name="pageSize">Размер страницы</param>
    /// <param name="filterString">Строка фильтра</param>
    /// <param name="filterOptions">Параметры фильтрации</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Узлы дерева с пагинацией</returns>
    Task<IPaginatedList<ITreeNode>> GetRootNodeAsync(int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение узла дерева структуры
    /// </summary>
    /// <param name="nodeObject">Объект, соответствующий узлу дерева</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Узел дерева</returns>
    Task<ITreeNode> GetSecurityTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение дочерних узлов дерева структуры
    /// </summary>
    /// <param name="nodeObject">Объект, соответствующий родительскому узлу дерева</param>
    /// <param name="cancellationToken">Токен для отмены операции</param>
    /// <returns>Список дочерних узлов</returns>
    Task<IPaginatedList<ITreeNode>> GetSecurityTreeNodeChildrenAsync(IIdentifiableObject nodeObject,
        int pageNumber, int pageSize, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
