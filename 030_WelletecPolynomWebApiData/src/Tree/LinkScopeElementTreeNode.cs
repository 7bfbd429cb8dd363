namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел с объектом данных в дереве выбора области связывания
/// </summary>
public class LinkScopeElementTreeNode : TreeNode
{
}
