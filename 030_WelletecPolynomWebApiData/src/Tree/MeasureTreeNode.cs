namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве для единиц измерения
/// </summary>
public class MeasureTreeNode : TreeNode
{
    /// <summary>
    /// Является ли дочерний узел системным объектом
    /// </summary>
    public bool? IsSystemObject { get; set; }

    /// <summary>
    /// Является ли дочерний узел базовой единицей измерения
    /// </summary>
    public bool? IsBasicMeasureUnit { get; set; }
}
