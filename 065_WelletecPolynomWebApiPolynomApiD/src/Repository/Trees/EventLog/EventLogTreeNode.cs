using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Repository.Trees.EventLog
{
    /// <summary>
    /// Узел дерева журнала событий (IEventLogTreeNode: 030 declares no class for it).
    /// </summary>
    public class EventLogTreeNode : TreeNode, IEventLogTreeNode
    {
        public DateTime? DateTime { get; set; }

        public string? UserName { get; set; }

        public ILoggedObject? Reference { get; set; }
    }
}
