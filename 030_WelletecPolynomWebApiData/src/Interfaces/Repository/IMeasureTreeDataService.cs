using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Сервис данных для работы с деревом классификации измерений
    /// </summary>
    public interface IMeasureTreeDataService : IDataService<ITreeNode>
    {
        /// <summary>
        /// Получить дерево классификации измерений
        /// </summary>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дерево классификации измерений</returns>
        Task<IPaginatedList<IMeasureTreeNode>> GetMeasureClassificationTreeAsync(
            int pageNumber, 
            int pageSize,
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить дочерние элементы узла дерева классификации измерений
        /// </summary>
        /// <param name="nodeObject">Объект узла дерева</param>
        /// <param name="pageNumber">Номер страницы данных</param>
        /// <param name="pageSize">Размер страницы данных</param>
        /// <param name="filterString">Строка фильтра</param>
        /// <param name="filterOptions">Способ фильтрации</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Дочерние узлы дерева классификаци измерений</returns>
        Task<IPaginatedList<IMeasureTreeNode>> GetMeasureClassificationTreeNodeChildrenAsync(
            IIdentifiableObject nodeObject,
            int pageNumber, 
            int pageSize, 
            string filterString = "",
            TreeFilterOptions filterOptions = TreeFilterOptions.Default,
            CancellationToken cancellationToken = default);

        /// <summary>
        /// Получить узел дерева классификации измерений
        /// </summary>
        /// <param name="objectId">Идентификатор объекта</param>
        /// <param name="typeId">Тип объекта</param>
        /// <param name="cancellationToken"></param>
        /// <returns>Узел дерева классификации измерений</returns>
        Task<IMeasureTreeNode> GetMeasureClassificationTreeNodeAsync(int objectId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);
    }
}
