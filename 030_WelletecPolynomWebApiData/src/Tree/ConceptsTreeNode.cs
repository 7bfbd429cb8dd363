using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Definition;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве свойств
/// </summary>
public class ConceptsTreeNode : TreeNode
{
    /// <summary>
    /// Является ли дочерний узел системным объектом
    /// </summary>
    public bool? IsSystemObject { get; set; }

    /// <summary>
    /// Источник свойств класса
    /// </summary>
    public ConceptPropertySource ConceptPropertySource { get; set; }

    /// <summary>
    /// Список дочерних узлов
    /// </summary>
    public new List<ConceptsTreeNode> Children { get; set; } = null!;
}
