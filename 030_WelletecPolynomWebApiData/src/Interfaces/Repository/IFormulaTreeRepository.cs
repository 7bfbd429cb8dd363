using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository
{
    /// <summary>
    /// Репозиторий для работы с деревом выч. формул
    /// </summary>
    public interface IFormulaTreeRepository : IRepository<ITreeNode>
    {
        /// <summary>
        /// Получает корневые узлы дерева выч. формул
        /// </summary>
        /// <param name="pageNumber"><see cref="int">int</see> Требуемая страница списка (базовая страница - 1)</param>
        /// <param name="pageSize"><see cref="int">int</see> Ограничение количества объектов списка на странице</param>
        /// <param name="options">
        /// Определяет типы объектов, которые будут отображаться в дереве выч. формул:
        /// 0 - ShowFormulas - показывать выч. формулы
        /// 1 - ShowClassifications - показывать классификации выч. формул
        /// 2 - ShowAll - показывать все возможные узлы
        /// </param>
        /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена</param>
        /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns><see cref="IPaginatedList{T}">IPaginatedList</see></returns>
        Task<IPaginatedList<ITreeNode>> GetFormulaTreeAsync(int pageNumber, int pageSize, FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas,
            string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получение узла дерева выч. формул
        /// </summary>
        /// <param name="nodeObject">Объект платформы <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Узел объекта в дереве выч. формул <see cref="ITreeNode">ITreeNode</see></returns>
        Task<ITreeNode> GetFormulaTreeNodeAsync(IIdentifiableObject nodeObject, CancellationToken cancellationToken = default);

        /// <summary>
        /// Получает узлы дерева выч. формул
        /// </summary>
        /// <param name="nodeObject">Родительский узел дерева выч. формул <see cref="IIdentifiableObject">IIdentifiableObject</see></param>
        /// <param name="pageNumber">Требуемая страница списка (базовая страница - 1)</param>
        /// <param name="pageSize">Ограничение количества объектов списка на странице</param>
        /// <param name="options">
        /// Определяет типы объектов, которые будут отображаться в дереве выч. формул:
        /// 0 - ShowFormulas - показывать выч. формулы
        /// 1 - ShowClassifications - показывать классификации выч. формул
        /// 2 - ShowAll - показывать все возможные узлы
        /// </param>
        /// <param name="filterString">Строка фильтрации дерева. Пустая строка означает, что фильтрация будет отключена</param>
        /// <param name="filterOptions">Определяет типы объектов, по которым будет проводиться фильтрация</param>
        /// <param name="cancellationToken"><see cref="CancellationToken">CancellationToken</see></param>
        /// <returns>Список узлов дерева выч. формул <see cref="ITreeNode">ITreeNode</see></returns>
        Task<IPaginatedList<ITreeNode>> GetFormulaTreeNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize,
            FormulaTreeOptions options = FormulaTreeOptions.ShowFormulas, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
    }
}
