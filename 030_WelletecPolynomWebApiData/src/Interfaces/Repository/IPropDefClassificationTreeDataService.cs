using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с деревом классификации свойств
    /// </summary>
    public interface IPropDefClassificationTreeDataService: IDataService<ITreeNode>
    {
        /// <summary>
        /// Получить дерево классификации свойств
        /// </summary>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дерево классификации свойств</returns>
        Task<IPaginatedList<IPropertyTreeNode>> GetPropDefClassificationTreeAsync(
            int pageNumber, 
            int pageSize,
            PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить узел дерева классификации свойств
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="typeId">Тип объекта</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Узел дерева классификации свойств</returns>
        Task<IPropertyTreeNode> GetPropDefClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить дочернии элементы узла дерева классификации свойств
        /// </summary>
        /// <param name="nodeObject">Объект узла дерева</param>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="options">Параметры вывода дерева</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дочерние узлы дерева классификации свойств</returns>
        Task<IPaginatedList<IPropertyTreeNode>> GetPropDefClassificationTreeNodeChildrenAsync(
            IIdentifiableObject nodeObject,
            int pageNumber, 
            int pageSize,
            PropDefClassificationTreeOptions options = PropDefClassificationTreeOptions.None,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);
    }
}
