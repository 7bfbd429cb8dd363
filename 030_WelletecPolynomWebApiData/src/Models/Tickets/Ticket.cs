/*
 * Holds a ticket's data together with per-field edit permissions. These include the name,
 * description, priority, accountable user, planned completion date, number, nature and locations,
 * plus delete, revoke, attachment, additional-property and approval-stage rights. Each CanEdit or
 * Can flag is a plain stored value, and no setter checks the flag before changing the field it
 * belongs to.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Tickets;

public class Ticket : NamedObject, ITicket
{
    public bool CanEditName { get; set; }
    public bool CanEditDescription { get; set; }
    public string Description { get; set; }
    /// <summary>
    /// Status, Priority and Nature start at their enums' zero values unless set.
    /// </summary>
    public TicketStatus Status { get; set; }
    public bool CanEditPriority { get; set; }
    public TicketPriority Priority { get; set; }
    public IUser Creator { get; set; }
    public bool CanEditCurrentAccountableUser { get; set; }
    public IUser CurrentAccountableUser { get; set; }
    /// <summary>
    /// DateOfCreation is never null, while the completion, start and planned completion dates are
    /// nullable, so null marks a date that has not been set.
    /// </summary>
    public DateTime DateOfCreation { get; set; }
    public DateTime? DateOfCompletion { get; set; }
    public DateTime? DateOfStart { get; set; }
    public bool CanEditPlannedDateOfCompletion { get; set; }
    public DateTime? PlannedDateOfCompletion { get; set; }
    public bool CanEditNumber { get; set; }
    public string Number { get; set; }
    public TicketNature Nature { get; set; }
    public bool CanEditNature { get; set; }
    /// <summary>
    /// The structure item and the ticket object each carry their own location string and edit flag.
    /// </summary>
    public IClassificationObject StructureItem { get; set; }
    public string StructureItemLocation { get; set; }
    public bool CanEditStructureItemLocation { get; set; }
    public IClassificationObject TicketObject { get; set; }
    public string ObjectLocation { get; set; }
    public bool CanEditObjectLocation { get; set; }

    /// <summary>
    /// Возможность удалить заявку или обращение.
    /// </summary>
    public bool CanDelete { get; set; }

    /// <summary>
    /// Возможность отозвать обращение.
    /// </summary>
    public bool CanRevoke { get; set; }

    /// <summary>
    /// Возможность редактировать приложения (как добавлять, так и удалять).
    /// </summary>
    public bool CanEditAttachments { get; set; }

    /// <summary>
    /// Возможность редактировать или удалить дополнительный реквизит.
    /// </summary>
    public bool CanEditAdditionalProperties { get; set; }

    /// <summary>
    /// Возможность добавить новый этап согласования.
    /// </summary>
    public bool CanAddApprovementStage { get; set; }

    /// <summary>
    /// Устаревшее свойство. Используйте свойство AccessRight.
    /// </summary>
    [Obsolete("Устаревшее свойство. Используйте свойство AccessRight")]
    public bool WriteAccess { get; set; }
}
