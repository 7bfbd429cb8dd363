using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве классификации
/// </summary>
public class ClassificationTreeNode : TreeNode, IApplicableObject
{
    /// <summary>
    /// Имеются ли дочерние объекты для этого узла
    /// </summary>
    public bool HasObjects { get; set; }

    /// <summary>
    /// Признак применимости
    /// </summary>
    public Applicability Applicability { get; set; } = Applicability.Allowed;
}
