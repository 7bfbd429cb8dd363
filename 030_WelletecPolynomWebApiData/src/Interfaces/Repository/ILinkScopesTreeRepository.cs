using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Репозиторий дерева связей
/// </summary>
public interface ILinkScopesTreeRepository : IRepository<ITreeNode>
{
    /// <summary>
    /// Получение корневого узла дерева связей
    /// </summary>
    /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве. <see cref="LinkDefClassificationTreeOptions">LinkDefClassificationTreeOptions</see></param>
    /// <param name="filterString">Строка фильтрации дерева.Пустая строка означает, что фильтрация будет отключена.</param>
    /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация. <see cref="TreeFilterOptions">TreeFilterOptions</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Иерархический список, представляющий узлы древовидной структуры типов записей связи</returns>
    Task<IPaginatedList<ILinkScopeTreeNode>> GetLinkDefClassificationTreeAsync(LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds,
        string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение дочерних узлов дерева связей
    /// </summary>
    /// <param name="objectId">Идентификатор родительского объекта</param>
    /// <param name="typeId">Тип родительского узла дерева связей. <see cref="IdentifiableObjectType">IdentifiableObjectType</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Родительский узел дерева <see cref="ILinkScopeTreeNode">ILinkScopeTreeNode</see></returns>
    Task<ILinkScopeTreeNode> GetLinkDefClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение дочерних узлов дерева связей
    /// </summary>
    /// /// <param name="nodeObject">Объект платформы <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="pageNumber">Требуемая страница списка (базовая страница - 1)</param>
    /// <param name="pageSize">Ограничение количества объектов списка на странице</param>
    /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве связей. <see cref="LinkDefClassificationTreeOptions">LinkDefClassificationTreeOptions</see></param>
    /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена.</param>
    /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация. <see cref="TreeFilterOptions">TreeFilterOptions</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Список узлов дерева связей <see cref="ILinkScopeTreeNode">ILinkScopeTreeNode</see></returns>
    Task<IPaginatedList<ILinkScopeTreeNode>> GetLinkDefClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize,
        LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение корневого узла дерева записей связи
    /// </summary>
    /// <param name="elementId">Идентификатор элемента</param>
    /// <param name="filterString">Строка фильтрации дерева.Пустая строка означает, что фильтрация будет отключена.</param>
    /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве. <see cref="LinkDefClassificationTreeOptions">LinkDefClassificationTreeOptions</see></param>
    /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация. <see cref="TreeFilterOptions">TreeFilterOptions</see></param>
    /// <param name="shortPath">Поиск первого совпадения по коду</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Иерархический список, представляющий узлы древовидной структуры типов записей связи</returns>
    Task<IPaginatedList<ILinkScopeTreeNode>> GetElementLinkableEndsTreeAsync(int elementId, string filterString = "", 
        LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds, TreeFilterOptions filterOptions = TreeFilterOptions.Default, bool? shortPath = false, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение дочерних узлов дерева записей связи
    /// </summary>
    /// <param name="objectId">Идентификатор родительского объекта</param>
    /// <param name="typeId">Тип родительского узла дерева связей. <see cref="IdentifiableObjectType">IdentifiableObjectType</see></param>
    /// <param name="elementId">Идентификатор элемента</param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Родительский узел дерева <see cref="ILinkScopeTreeNode">ILinkScopeTreeNode</see></returns>
    Task<ILinkScopeTreeNode> GetElementLinkableEndsTreeNodeAsync(int objectId, IdentifiableObjectType typeId, int elementId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение дочерних узлов дерева типов записей связи
    /// </summary>
    /// <param name="nodeObject">Объект платформы <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
    /// <param name="elementId">Идентификатор элемента</param>
    /// <param name="pageNumber">Требуемая страница списка (базовая страница - 1)</param>
    /// <param name="pageSize">Ограничение количества объектов списка на странице</param>
    /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена.</param>
    /// <param name="options">Определяет типы объектов, которые будут отображаться в дереве связей. <see cref="LinkDefClassificationTreeOptions">LinkDefClassificationTreeOptions</see></param>
    /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация. <see cref="TreeFilterOptions">TreeFilterOptions</see></param>
    /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
    /// <returns>Список узлов дерева связей <see cref="ILinkScopeTreeNode">ILinkScopeTreeNode</see></returns>
    Task<IPaginatedList<ILinkScopeTreeNode>> GetElementLinkableEndsTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int elementId, int pageNumber, int pageSize, string filterString = "", 
        LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds, TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
