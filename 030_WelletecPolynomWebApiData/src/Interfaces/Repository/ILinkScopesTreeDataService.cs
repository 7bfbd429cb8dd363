using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с деревом концепций видов связей
    /// </summary>
    public interface ILinkScopesTreeDataService: IDataService<ITreeNode>
    {
        /// <summary>
        /// Получить дерево видов связей
        /// </summary>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дерево видов связей</returns>
        Task<IPaginatedList<ILinkScopeTreeNode>> GetLinkDefClassificationTreeAsync(
            LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить узел дерева видов связей
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="typeId">Тип объекта</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Узел дерева видов связей</returns>
        Task<ILinkScopeTreeNode> GetLinkDefClassificationTreeNodeAsync(
            int objectId,
            IdentifiableObjectType typeId,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить дочерние элементы узла дерева видов связей
        /// </summary>
        /// <param name="nodeObject">Объект узла дерева</param>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дочерние узлы дерева видов связей</returns>
        Task<IPaginatedList<ILinkScopeTreeNode>> GetLinkDefClassificationTreeNodeChildrenAsync(
            IIdentifiableObject nodeObject,
            int pageNumber, 
            int pageSize,
            LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить дерево видов связей с учетом возможного вывода видов связей для выбранного элемента
        /// </summary>
        /// <param name="elementId">Идентификатор элемента</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дерево видов связей</returns>
        Task<IPaginatedList<ILinkScopeTreeNode>> GetElementLinkableEndsTreeAsync(
            int elementId,
            string filterString = "",
            LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить узел дерева видов связей с учетом возможного вывода видов связей для выбранного элемента
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="typeId">Тип объекта</param>
        /// <param name="elementId">Идентификатор элемента</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Узел дерева видов связей</returns>
        Task<ILinkScopeTreeNode> GetElementLinkableEndsTreeNodeAsync(
            int objectId,
            IdentifiableObjectType typeId,
            int elementId,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить дочерние элементы узла дерева видов связей с учетом возможного вывода видов связей для выбранного элемента
        /// </summary>
        /// <param name="nodeObject">Объект узла дерева</param>
        /// <param name="elementId">Идентификатор элемента</param>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дочерние узлы дерева видов связей</returns>
        Task<IPaginatedList<ILinkScopeTreeNode>> GetElementLinkableEndsTreeNodeChildrenAsync(
            IIdentifiableObject nodeObject,
            int elementId,
            int pageNumber,
            int pageSize,
            string filterString = "",
            LinkDefClassificationTreeOptions options = LinkDefClassificationTreeOptions.ShowLinkDefinitionEnds,
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);
    }
}
