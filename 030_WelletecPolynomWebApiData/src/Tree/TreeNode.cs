/*
 * A base tree node that carries icon code and colour, a count, and parent and node-object
 * references; Leaf starts true, so a node is a leaf until set otherwise.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве
/// </summary>
public class TreeNode : NamedObject, IHaveIcon
{
    public int IconCode { get; set; }
    public int IconColor { get; set; }
    public int Count { get; set; }
    public IdentifiableObject? Parent { get; set; }
    public IdentifiableObject? NodeObject { get; set; }
    public bool Leaf { get; set; } = true;
    public bool FilterConditionApply { get; set; }
}
