using Welletec.Polynom.Web.Api.Data.Base;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дерево связывания
/// </summary>
public class LinkTree
{
    /// <summary>
    /// Дочерние узлы
    /// </summary>
    public List<LinkTreeNode> Children { get; } = [];

    /// <summary>
    /// Получает или задает истинное значение за счет суммирования всех дочерних элементов узла
    /// </summary>
    public int TotalElementsCount { get; set; }
}
