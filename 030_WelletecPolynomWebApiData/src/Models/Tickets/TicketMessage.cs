/*
 * Holds one ticket message: its owner, header, body, type, author, creation date and edit flags,
 * with replies nested below it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets;

public class TicketMessage : AccessControlObject, ITicketMessage
{
    /// <summary>
    /// CanEdit and IsEdited are stored apart from each other and are not derived from one another.
    /// </summary>
    public bool CanEdit { get; set; }
    public IIdentifiableObject Owner { get; set; }
    public string Header { get; set; }
    public string Body { get; set; }
    public TicketMessageType MessageType { get; set; }
    public bool IsEdited { get; set; }
    public IUserBaseInfo Author { get; set; }
    public DateTime DateOfCreation { get; set; }
    /// <summary>
    /// Each message holds its own list of child messages, so messages form a tree of any depth; the
    /// list starts empty.
    /// </summary>
    public List<ITicketMessage> Messages { get; set; } = [];
}
