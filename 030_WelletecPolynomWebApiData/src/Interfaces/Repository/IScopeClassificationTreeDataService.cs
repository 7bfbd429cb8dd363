using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис для работы с деревом классификации.
/// </summary>
public interface IScopeClassificationTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получает корневые узлы владельца списков и ограничения доступа из дерева классификации.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>
    /// Корневые узлы владельца списков и ограничения доступа из дерева классификации. Если заданный владелец списков и ограничения доступа не
    /// может иметь потомков ни в одном из запрашиваемых разделов (<see cref="ClassificationTreeOptions"/>), возвращаем пустую коллекцию.
    /// </returns>
    Task<IPaginatedList<IClassificationTreeNode>> GetScopeClassificationTreeAsync(IScopeClassificationTreeRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает заданный узел владельца списков и ограничения доступа из дерева классификации.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>
    /// Заданный узел владельца списков и ограничения доступа из дерева классификации. Возвращаем <c>null</c>, если узел с заданными
    /// объектом владельца списков и ограничения доступа не может быть найден.
    /// </returns>
    Task<IClassificationTreeNode?> GetScopeClassificationTreeNodeAsync(IScopeClassificationNodeRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает дочернюю иерархию заданного узла владельца списков и ограничения доступа из дерева классификации.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>
    /// Дочерняя иерархия списков и ограничения доступа заданного узла из дерева классификации. Если заданный узел не имеет дочерних
    /// элментов, ни в одном из запрашиваемых разделов (<see cref="ClassificationTreeOptions"/>) или узел с запрашиваемыми объектом
    /// владельца списков и ограничения доступа не может быть найден, возвращаем пустую коллекцию.
    /// </returns>
    Task<IPaginatedList<IClassificationTreeNode>> GetScopeClassificationTreeNodeChildrenAsync(IScopeClassificationNodeChildrenRequest request,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить показанные в фильтре классификационного дерева элементы.
    /// </summary>
    /// <param name="request">Параметры запроса.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>Ответ, содержащий показанные в фильтре классификационного дерева элементы.</returns>
    Task<IGetFilterItemsResponse> GetFilterItemsAsync(IScopeClassificationFilterItemsRequest request, CancellationToken cancellationToken);
}
