using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees
{
    /// <summary>
    /// Узел дерева НСИ (the data model of <see cref="IClassificationTreeNode"/>, which 030 declares without a class).
    /// </summary>
    public class ClassificationTreeNode : TreeNode, IClassificationTreeNode
    {
        public bool HasObjects { get; set; }

        public Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability Applicability { get; set; } = Welletec.Polynom.Web.Api.Data.Interfaces.Base.Applicability.Allowed;
    }
}
