using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис, предоставляющий дерево классификации.
/// </summary>
public interface IConceptTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получить дерево концептов.
    /// </summary>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Количество объектов на странице.</param>
    /// <param name="options">Параметры объектов, которых необходимо получить.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="filterOptions">Настройки фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns><see cref="IPaginatedList{T}"/> узлов дерева классификации.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Доступ к классификации запрещен.</exception>
    Task<IPaginatedList<IConceptTreeNode>> GetConceptClassificationTreeAsync(int pageNumber, int pageSize, ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дерево классификации для источников свойств.
    /// </summary>
    /// <param name="pageNumber">Страница, которую необходимо получить.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Параметры объектов, которых необходимо получить.</param>
    /// <param name="filterString">Текст искомых объектов.</param>
    /// <param name="filterOptions">Параметры поиска получаемых объектов.</param>
    /// <param name="cancellationToken">Токен, с помощью которого можно отменить задачу.</param>
    /// <returns>Страницу <see cref="IPaginatedList{T}"/> узлов классификации концептов.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Недостаточно прав для выполнения операции.</exception>
    Task<IPaginatedList<IConceptTreeNode>> GetConceptPropertySourceTreeAsync(int pageNumber, int pageSize, ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Получить узел дерева классификации, соответствующий зарезервированному концепту.
    /// </summary>
    /// <param name="nodeObject">Объект, которому должен соответствовать узел.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Искомый узел. В случае, если такого элемента классификации не было обнаружено, или концепт не является зарезервированным возвращается null.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Доступ к классификации запрещен.</exception>
    Task<IConceptTreeNode> GetConceptClassificationTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить узел дерева классификации концептов, соответствующий зарезервированному концепту.
    /// </summary>
    /// <param name="nodeObject">Объект, которому должен соответствовать узел.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Искомый узел. В случае, если такого концепта не было обнаружено, или концепт не является зарезервированным возвращается null.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Недостаточно прав для выполнения операции.</exception>
    Task<IConceptTreeNode> GetConceptPropertySourceTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить элементы дерева классификации, соответствующие зарезервированному концепту.
    /// </summary>
    /// <param name="nodeObject">Объект, которому должен соответствовать узел.</param>
    /// <param name="pageNumber">Страница, которую необходимо получить.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Параметры объектов, которых необходимо получить.</param>
    /// <param name="filterString">Текст искомых объектов.</param>
    /// <param name="filterOptions">Параметры поиска получаемых объектов.</param>
    /// <param name="cancellationToken">Токен, с помощью которого можно отменить задачу.</param>
    /// <returns>Страницу <see cref="IPaginatedList{T}"/> найденных узлов.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Доступ к классификации запрещен.</exception>
    Task<IPaginatedList<IConceptTreeNode>> GetConceptClassificationTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, ConceptClassificationTreeOptions options = ConceptClassificationTreeOptions.ShowNameAndDescription, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить элементы дерева классификации, дочерние по отношению к зарезервированному концепту.
    /// </summary>
    /// <param name="nodeObject">Объект, которому должен соответствовать узел.</param>
    /// <param name="pageNumber">Страница, которую необходимо получить.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="options">Параметры объектов, которых необходимо получить.</param>
    /// <param name="filterString">Текст искомых объектов.</param>
    /// <param name="filterOptions">Параметры поиска получаемых объектов.</param>
    /// <param name="cancellationToken">Токен, с помощью которого можно отменить задачу.</param>
    /// <returns>Страницу <see cref="IPaginatedList{T}"/> найденных узлов.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Недостаточно прав для выполнения операции.</exception>
    Task<IPaginatedList<IConceptTreeNode>> GetConceptPropertySourceTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, ConceptPropertySourcesTreeOptions options = ConceptPropertySourcesTreeOptions.None, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
