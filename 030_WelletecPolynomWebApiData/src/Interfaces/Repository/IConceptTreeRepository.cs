using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Хранилище понятийного глоссария.
/// </summary>
public interface IConceptTreeRepository: IRepository<ITreeNode>
{
    /// <summary>
    /// Получить иерархический список классификационных концепций.
    /// </summary>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Иерархический список.</returns>
    public Task<IPaginatedList<IConceptTreeNode>> GetConceptClassificationTreeAsync(
        int pageNumber,
        int pageSize,
        ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить узел дерева классификационных концепций.
    /// </summary>
    /// <param name="nodeObject">Элемент дерева.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Узел дерева.</returns>
    public Task<IConceptTreeNode> GetConceptClassificationTreeNodeAsync(IIdentifiableObject nodeObject,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние узлы дерева классификационных концепций.
    /// </summary>
    /// <param name="nodeObject">Элемент дерева.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Дочерние узлы дерева.</returns>
    public Task<IPaginatedList<IConceptTreeNode>> GetConceptClassificationTreeNodeChildrenAsync(
        IIdentifiableObject nodeObject,
        int pageNumber,
        int pageSize,
        ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить иерархический список классификаторов свойств.
    /// </summary>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Иерархический список.</returns>
    public Task<IPaginatedList<IConceptTreeNode>> GetConceptPropertySourceTreeAsync(
        int pageNumber,
        int pageSize,
        ConceptPropertySourcesTreeOptions options =
            ConceptPropertySourcesTreeOptions.None,
        string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить узел дерева классификаторов свойств.
    /// </summary>
    /// <param name="nodeObject">Элемент дерева.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Узел дерева.</returns>
    public Task<IConceptTreeNode>
        GetConceptPropertySourceTreeNodeAsync(IIdentifiableObject nodeObject,
            CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние узлы дерева классификаторов свойств.
    /// </summary>
    /// <param name="nodeObject">Элемент дерева.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Опции вывода дерева.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="filterOptions">Параметры фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Дочерние узлы дерева.</returns>
    public Task<IPaginatedList<IConceptTreeNode>>
        GetConceptPropertySourceTreeNodeChildrenAsync(
            IIdentifiableObject nodeObject,
            int pageNumber,
            int pageSize,
            ConceptPropertySourcesTreeOptions options =
                ConceptPropertySourcesTreeOptions.None,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);
}
