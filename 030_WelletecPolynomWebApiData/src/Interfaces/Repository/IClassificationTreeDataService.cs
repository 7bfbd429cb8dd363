using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Группа методов работы с деревом классификации
/// </summary>
public interface IClassificationTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получения древа классификации объекта.
    /// </summary>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IPaginatedList<IClassificationTreeNode>> GetClassificationTreeAsync(ClassificationTreeOptions options = ClassificationTreeOptions.Default, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получение древа классификации с указанием распологающего объекта
    /// </summary>
    /// <param name="referenceId">Id распологающего объекта</param>
    /// <param name="pageNumber">Номер страницы</param>
    /// <param name="pageSize">Размер страницы</param>
    Task<IPaginatedList<IClassificationTreeNode>> GetClassificationReferenceAsync(IIdentifiableObject referenceId, int pageNumber, int pageSize, ClassificationTreeOptions options = ClassificationTreeOptions.Default, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получения узла классификации объекта, по его идентификатору.
    /// </summary>
    /// <param name="request">Модель запроса.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    Task<IClassificationTreeNode> GetClassificationNodeAsync(IGetByIdRequest request, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получения дочерних узлов для указанного узла, используя pasing.
    /// </summary>
    /// <param name="nodeObject">Узел классификации, у которого необходимо получить дочерние элементы.</param>
    /// <param name="pageNumber">Номер страницы (начинается с 0).</param>
    /// <param name="pageSize">Размер страницы.</param>
    /// <param name="startIndex">Индекс начала интервала (от 0).</param>
    /// <param name="endIndex">Индекс конца интервала (от 0).</param>
    Task<IPaginatedList<IClassificationTreeNode>> GetClassificationNodeChildrenAsync(IIdentifiableObject nodeObject, int pageNumber, int pageSize, int startIndex, int endIndex, ClassificationTreeOptions options = ClassificationTreeOptions.Default, string filterString = "", TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Поиск первого левого каноничного (не ссылочного) узла классификации от указанного исходного объекта выше по родительскому объекту.
    /// </summary>
    /// <param name="parentObject">Объект, находящийся выше по иерархии относительно исходного объекта.</param>
    /// <param name="originalObject">Исходный объект, относительно которого необходимо найти первого левого каноничного родителя.</param>
    Task<IClassificationTreeNode> FindNodeAsync(IIdentifiableObject parentObject, IIdentifiableObject originalObject, CancellationToken cancellationToken = default);
}
