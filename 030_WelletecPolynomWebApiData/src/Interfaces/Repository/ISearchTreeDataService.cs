using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Search;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Search;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Сервис для работы с деревом результатов поиска.
/// </summary>
public interface ISearchTreeDataService : IDataService<IApplicableTreeNode>
{
    /// <summary>
    ///  Получает корневые узлы владельца свойства из дерева результатов поиска.
    /// </summary>
    /// <param name="ownerScope">Скоуп владельца, на содержимое которого производится поиск.</param>
    /// <param name="condition">Условие поиска.</param>
    /// <param name="values">Введённые пользователем значения полей условия поиска.</param>
    /// <param name="options">Опции для дерева классификации с которыми производить поиск.</param>
    /// <param name="filterString">Строка поиска.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>
    /// Корневые узлы владельца сохраняемого свойства из дерева результатов поиска. Если заданный владелец сохраняемого свойства не может
    /// иметь потомков ни в одном из запрашиваемых разделов (<see cref="ClassificationTreeOptions"/>), возвращаем пустую коллекцию.
    /// </returns>
    Task<IPaginatedList<IApplicableTreeNode>> GetSearchResultAsync(IIdentifiableObject ownerScope, IComplexConditionRequest condition,
        IAblePropertyValuesRequest values, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements 
        | ClassificationTreeOptions.ShowDocumentCatalog 
        | ClassificationTreeOptions.ShowDocuments 
        | ClassificationTreeOptions.ShowViewpointCatalog 
        | ClassificationTreeOptions.ShowViewpoints, string filterString = "",
        TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получает заданный узел владельца свойства из дерева результатов поиска.
    /// </summary>
    /// <param name="nodeObject">Объект, используемый для рекурсивного поиска иерархии до данного объекта. Working copy элемента.</param>
    /// <param name="ownerScope">Скоуп владельца, на содержимое которого производится поиск.</param>
    /// <param name="condition">Условие поиска.</param>
    /// <param name="values">Введённые пользователем значения полей условия поиска.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Количество элементов на странице.</param>
    /// <param name="startIndex">Индекс первого загружаемого элемента.</param>
    /// <param name="endIndex">Индекс последнего загружаемого элемента.</param>
    /// <param name="options">Опции для дерева классификации с которыми производить поиск.</param>
    /// <param name="filterString">Строка поиска.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task<IPaginatedList<IApplicableTreeNode>> GetSearchResultNodeChildrenAsync(IIdentifiableObject nodeObject,
        IIdentifiableObject ownerScope, IComplexConditionRequest condition, IAblePropertyValuesRequest values, int pageNumber, int pageSize, int startIndex, int endIndex,
        ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements
        | ClassificationTreeOptions.ShowDocumentCatalog
        | ClassificationTreeOptions.ShowDocuments
        | ClassificationTreeOptions.ShowViewpointCatalog
        | ClassificationTreeOptions.ShowViewpoints,
        string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    ///  Получает корневые узлы элементов, имеющих указанное свойство, из дерева результатов поиска.
    /// </summary>
    /// <param name="elementId">Идентификатор элемента, в двойной совместимости с которым ищутся другие элементы.</param>
    /// <param name="linkDefinitionEndId">Id свойства, с которым двойно совместимы искомые элементы.</param>
    /// <param name="options">Опции для дерева классификации с которыми производить поиск.</param>
    /// <param name="filterString">Строка поиска.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    /// <returns>
    /// Корневые узлы владельца сохраняемого свойства из дерева результатов поиска. Если заданный владелец сохраняемого свойства не может
    /// иметь потомков ни в одном из запрашиваемых разделов (<see cref="ClassificationTreeOptions"/>), возвращаем пустую коллекцию.
    /// </returns>
    Task<IPaginatedList<IApplicableTreeNode>> GetCompabilityElementsAsync(int elementId, int linkDefinitionEndId, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements
    | ClassificationTreeOptions.ShowDocumentCatalog
    | ClassificationTreeOptions.ShowDocuments
    | ClassificationTreeOptions.ShowViewpointCatalog
    | ClassificationTreeOptions.ShowViewpoints, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    /// <summary>
    /// Получает заданный узел владельца свойства из дерева результатов поиска.
    /// </summary>
    /// <param name="nodeObject">Объект, используемый для рекурсивного поиска иерархии до данного объекта. Working copy элемента.</param>
    /// <param name="elementId">Идентификатор элемента, в двойной совместимости с которым ищутся другие элементы.</param>
    /// <param name="linkDefinitionEndId">Id свойства, с которым двойно совместимы искомые элементы.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Количество элементов на странице.</param>
    /// <param name="startIndex">Индекс первого загружаемого элемента.</param>
    /// <param name="endIndex">Индекс последнего загружаемого элемента.</param>
    /// <param name="options">Опции для дерева классификации с которыми производить поиск.</param>
    /// <param name="filterString">Строка поиска.</param>
    /// <param name="filterOptions">Опции фильтра.</param>
    /// <param name="cancellationToken">Токен отмены, используемый для отмены операции.</param>
    Task<IPaginatedList<IApplicableTreeNode>> GetCompabilityElementsNodeChildrenAsync(IIdentifiableObject nodeObject, int elementId, int linkDefinitionEndId, int pageNumber, int pageSize, int startIndex,
        int endIndex, ClassificationTreeOptions options = ClassificationTreeOptions.ShowElements
        | ClassificationTreeOptions.ShowDocumentCatalog
        | ClassificationTreeOptions.ShowDocuments
        | ClassificationTreeOptions.ShowViewpointCatalog
        | ClassificationTreeOptions.ShowViewpoints,
        string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
