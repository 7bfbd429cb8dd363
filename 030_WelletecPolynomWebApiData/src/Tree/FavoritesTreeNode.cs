using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве избранных объектов
/// </summary>
public class FavoritesTreeNode : TreeNode, IApplicableObject
{
    /// <summary>
    /// Признак применимости
    /// </summary>
    public Applicability Applicability { get; set; } = Applicability.Allowed;
}
