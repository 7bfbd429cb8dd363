using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

namespace Welletec.Polynom.Web.Api.Data.Models.TreeView;

public class ConceptTreeNode : TreeNode, IConceptTreeNode
{
    public IConceptPropertySource? ConceptPropertySource { get; set; }
    public List<IConceptTreeNode>? Children { get; set; } = new();
}
