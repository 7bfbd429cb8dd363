namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве выбора области связывания
/// </summary>
public class LinkScopeTreeNode : TreeNode
{
    /// <summary>
    /// Является ли дочерний узел системным объектом
    /// </summary>
    public bool? IsSystemObject { get; set; }
}
