using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

/// <summary>
/// Cервис, предоставляющий дерево связанных объектов.
/// </summary>
public interface IElementLinksTreeDataService : IDataService<ITreeNode>
{
    /// <summary>
    /// Получить дерево связанных объектов. Осуществляет поиск связей, как от исходного элемента, таки до него.
    /// </summary>
    /// <param name="elementId">Идентификатор исходного объекта. Объект, для которого строится дерево.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Количество объектов на странице.</param>
    /// <param name="options">Перечень параметров объектов, которые необходимо получить. Параметры указываются через операцию дизъюнкции.<br />
    /// <b>ExpandInBranchOnly</b> - Осуществляется ли развертка только для ветви? Значение <b>false</b> - осуществляется развертка для всего дерева. Значение <b>true</b> - осуществляется развертка только в пределах текущего пути.<br />
    /// <b>ShowNameAndDescription</b> - Параметры необходимые для кэширования информации для дальнейшего формирования в ее виде строки.<br />
    /// <b>ShowSamples</b> - Параметр для загрузки информации о конструкторских документах.<br />
    /// <b>ShowViewPoints</b> - Параметр для загрузки информации о запоминаемых размещениях.</param>
    /// <param name="filterOptions">Настройка фильтра.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция узлов, удовлетворяющих условию.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Доступ к связям у корневого объекта запрещён.</exception>
    Task<IPaginatedList<ILinkTreeNode>> GetElementLinksTreeAsync(int elementId, string filterString, int pageNumber, int pageSize, ElementLinksTreeOptions options = ElementLinksTreeOptions.None, TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить узел дерева связанных объектов.
    /// </summary>
    /// <param name="objectId">Идентификатор связанного объекта, соответствующего узлу.</param>
    /// <param name="typeId">Тип идентифицируемого объекта.</param>
    /// <param name="elementId">Идентификатор исходного объекта, из которого начинается дерево.</param>
    /// <param name="linkDefinitionEndId">Связь объекта, с исходным объектом.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Узел дерева.</returns>
    /// <exception cref="ApplicationExceptions.ApplicationExceptions">Доступ к связям предоставлен для объекта с типом, отличным от синхронизируемого.</exception>
    Task<ILinkTreeNode> GetElementLinksTreeNodeAsync(int objectId, IdentifiableObjectType typeId, int elementId, int linkDefinitionEndId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Получить дочерние узлы дерева связанных объектов.
    /// </summary>
    /// <param name="elementId">Идентификатор исходного дерева. Элемент, для которого строится родительское дерево.</param>
    /// <param name="linkDefinitionEndId">Связь дочернего объекта по отношению к исходному родительскому объекту.</param>
    /// <param name="filterString">Строка фильтрации.</param>
    /// <param name="nodeObject">Объект, которому соответствует функционируемый узел.</param>
    /// <param name="pageNumber">Номер страницы.</param>
    /// <param name="pageSize">Количество объектов на странице.</param>
    /// <param name="options">Перечень параметров объектов, которые необходимо получить. Параметры указываются через операцию дизъюнкции.<br />
    /// <b>ExpandInBranchOnly</b> - Осуществляется ли развертка только для ветви? Значение <b>false</b> - осуществляется развертка для всего дерева. Значение <b>true</b> - осуществляется развертка только в пределах текущего пути.<br />
    /// <b>ShowNameAndDescription</b> - Параметры необходимые для кэширования информации для дальнейшего формирования в ее виде строки.<br />
    /// <b>ShowSamples</b> - Параметр для загрузки информации о конструкторских документах.<br />
    /// <b>ShowViewPoints</b> - Параметр для загрузки информации о запоминаемых размещениях.</param>
    /// <param name="filterOptions">Настройка фильтра.</param>
    /// <param name="cancellationToken">Токен отмены задачи.</param>
    /// <returns>Коллекция узлов, удовлетворяющих условию.</returns>
    Task<IPaginatedList<ILinkTreeNode>> GetElementLinksTreeNodeChildrenAsync(int elementId, int linkDefinitionEndId, string filterString, IIdentifiableObject nodeObject, int pageNumber, int pageSize, ElementLinksTreeOptions options = ElementLinksTreeOptions.None, TreeFilterOptions filterOptions = TreeFilterOptions.Default, CancellationToken cancellationToken = default);
}
