namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве свойств
/// </summary>
public class PropertiesTreeNode : TreeNode
{
    /// <summary>
    /// Является ли дочерний узел системным объектом
    /// </summary>
    public bool? IsSystemObject { get; set; }
}
