using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Хранилище дерева связей ЭЭИ.
/// </summary>
public interface IElementLinksTreeRepository : IRepository<ITreeNode>
{
    /// <summary>
    /// Получить иерархический список вхождений ЭЭИ.
    /// </summary>
    /// <param name="elementId">Идентификатор ЭЭИ.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Иерархический список.</returns>
    public Task<IPaginatedList<ILinkTreeNode>> GetElementLinksTreeAsync(int elementId, string filterString,
        int pageNumber,
        int pageSize,
        ElementLinksTreeOptions options = ElementLinksTreeOptions.None,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить подходящий nodeObject.
    /// </summary>
    /// <param name="objectId">Идентификатор объекта элемента.</param>
    /// <param name="typeId">Идентификатор типа объекта.</param>
    /// <param name="elementId">Идентификатор ЭЭИ.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Узел дерева.</returns>
    public Task<ILinkTreeNode> GetElementLinksTreeNodeAsync(int objectId, IdentifiableObjectType typeId,
        int elementId,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние узлы дерева элементов.
    /// </summary>
    /// <param name="elementId">Идентификатор ЭЭИ.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="nodeObject">Объект узла родителя.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Дочерние узлы дерева.</returns>
    public Task<IPaginatedList<ILinkTreeNode>> GetElementLinksTreeNodeChildrenAsync(int elementId,
        int linkDefinitionEndId, string filterString, IIdentifiableObject nodeObject, int pageNumber,
        int pageSize,
        ElementLinksTreeOptions options = ElementLinksTreeOptions.None,
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);
}
