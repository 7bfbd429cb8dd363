namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.SetExpressions.ExpressionTree;

/// <summary>
/// Tells a multi-node whether its children are joined or intersected.
/// </summary>
public enum SetExpressionOperation
{
    /// <summary>
    /// Empty filter
    /// </summary>
    None,
    /// <summary>
    /// Union
    /// </summary>
    Union,
    /// <summary>
    /// Intersection
    /// </summary>
    Intersect,
}
