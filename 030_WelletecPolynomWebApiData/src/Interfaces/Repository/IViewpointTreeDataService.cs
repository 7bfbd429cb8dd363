using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Tree nodes for classification views. The one query here pages by number and size and narrows by
/// a filter string. The filter defaults to an empty string, so callers that leave it out still get
/// a page of nodes. The result is a paginated list of classification nodes, not plain tree nodes.
/// </summary>
public interface IViewpointTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получает узлы видов систематизации для заданного объекта по страницам.
    /// </summary>
    /// <param name="nodeObject">Объект.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="cancellationToken">Токен отмены.</param>
    /// <returns>Страница узлов дерева.</returns>
    Task<IPaginatedList<IClassificationTreeNode>> GetViewpointNodeAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, string filterString = "", CancellationToken cancellationToken = default);
}
