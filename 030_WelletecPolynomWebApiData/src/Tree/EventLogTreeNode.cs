using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.EventLog;

namespace Welletec.Polynom.Web.Api.Data.Tree;

/// <summary>
/// Дочерний узел в дереве журнала событий
/// </summary>
public class EventLogTreeNode : TreeNode
{
    /// <summary>
    /// Дата события
    /// </summary>
    public DateTime? DateTime { get; set; }

    /// <summary>
    /// Имя пользователя, изменившего объект
    /// </summary>
    public string? UserName { get; set; }

    /// <summary>
    /// Ссылка на объект
    /// </summary>
    public LoggedObject? Reference { get; set; }
}
