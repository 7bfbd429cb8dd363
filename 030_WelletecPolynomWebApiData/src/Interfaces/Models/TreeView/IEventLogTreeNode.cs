using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Models.TreeView;
using Welletec.Polynom.Web.Api.Data.Tree;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TreeView;

/// <summary>
/// Представляет элемент событийного лога в дереве.
/// </summary>
public interface IEventLogTreeNode : ITreeNode
{
    /// <summary>
    /// Дата события, если оно связано с объектом;<br/>
    /// null, если событие не связано с объектом.
    /// </summary>
    DateTime? DateTime { get; set; }

    /// <summary>
    /// Имя пользователя, который инициировал действие, ведущее к созданию события, если оно связано с объектом;<br/>
    /// null, если событие не связано с объектом.
    /// </summary>
    string? UserName { get; set; }

    /// <summary>
    /// Ссылка на объект лога, если оно связано с объектом;<br/>
    /// null, если событие не связано с объектом.
    /// </summary>
    ILoggedObject? Reference { get; set; }
}
