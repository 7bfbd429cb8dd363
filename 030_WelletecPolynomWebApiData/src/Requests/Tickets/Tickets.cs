/*
 * Groups the ticket request types: creating tickets and comments, executing business process
 * commands, searching, paging ticket tables, reading history, handling approval stages and
 * updating tickets. Ten of the twelve derive from WebApiRequest; GetHistoryTicketRequest derives
 * from IdentifierRequest and UpdateTicketRequest from UpdateRequest. Each type is a plain settable
 * data holder with no logic. List properties start empty, so readers get an empty list rather than
 * null unless a caller assigns null.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Requests.Tickets;
public class CreateCommentTicketRequest : WebApiRequest, ICreateCommentTicketRequest {
    public IIdentifiableObject Source { get; set; }
    /// <summary>
    /// Text starts as an empty string rather than null, while Source starts null.
    /// </summary>
    public string Text { get; set; } = string.Empty;
}

public class CreateTicketRequest : WebApiRequest, ICreateTicketRequest {
    /// <summary>
    /// Values starts null here, whereas UpdateTicketRequest creates an AblePropertyValuesRequest by
    /// default.
    /// </summary>
    public IAblePropertyValuesRequest Values { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public IIdentifiableObject StructureItem { get; set; }
    public IIdentifiableObject TicketObject { get; set; }
    /// <summary>
    /// Nature, Priority and the planned date are nullable, so leaving them unset sends null rather
    /// than the enum's zero value or DateTime's default.
    /// </summary>
    public TicketNature? Nature { get; set; }
    public TicketPriority? Priority { get; set; }
    public DateTime? PlannedDateOfCompletion { get; set; }
    /// <summary>
    /// Properties and FileNames start as empty lists; Name and Description have no initializer and
    /// start null.
    /// </summary>
    public List<IPropertyValueItem> Properties { get; set; } = [];
    public List<ITicketFileNameInfo> FileNames { get; set; } = [];

}

public class ExecuteBusinessProcessCommandTicketRequest : WebApiRequest, IExecuteBusinessProcessCommandTicketRequest {
    public int TicketId { get; set; }
    public int CommandNumber { get; set; }
    public string Note { get; set; }
    /// <summary>
    /// UserId is nullable, so the request can leave it out; TicketId and CommandNumber are plain
    /// ints and read 0 when unset.
    /// </summary>
    public int? UserId { get; set; }
}

public class ExecuteSearchTicketRequest : WebApiRequest, IExecuteSearchTicketRequest {
    public string SearchText { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

}

/// <summary>
/// The ticket is identified through the IdentifierRequest base; both flags default to false unless
/// set.
/// </summary>
public class GetHistoryTicketRequest : IdentifierRequest, IGetHistoryTicketRequest {
    public bool SystemEvents { get; set; }
    public bool UsersComments { get; set; }

}

/// <summary>
/// TicketRequest below has exactly the same members; the two differ only in the interface they
/// implement.
/// </summary>
public class GetTableTicketRequest : WebApiRequest, IGetTableTicketRequest {
    public TicketTableType TicketTableType { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    /// <summary>
    /// Filters and Sorts start empty; the sort list is named Sorts here but Sorting on the table
    /// GetTableRequest.
    /// </summary>
    public List<IColumnFilterData> Filters { get; set; } = [];

    public List<IColumnOrderData> Sorts { get; set; } = [];

}

public class RemoveApprovementStageTicketRequest : WebApiRequest, IRemoveApprovementStageTicketRequest {
    public int TicketId { get; set; }
    /// <summary>
    /// Both identifiers are plain ints, so an unset field reads as 0.
    /// </summary>
    public int ApprovementStageNumber { get; set; }

}

/// <summary>
/// This type and RevokeTicketRequest carry the same pair: a ticket id and a Note that starts null.
/// </summary>
public class ReportToAdministratorTicketRequest : WebApiRequest, IReportToAdministratorTicketRequest {
    public int TicketId { get; set; }
    public string Note { get; set; }
}


public class RevokeTicketRequest : WebApiRequest, IRevokeTicketRequest {
    public int TicketId { get; set; }
    public string Note { get; set; }
}

/// <summary>
/// The user id is a plain int here, unlike the nullable UserId on
/// ExecuteBusinessProcessCommandTicketRequest.
/// </summary>
public class SetApprovementStageUserTicketRequest : WebApiRequest, ISetApprovementStageUserTicketRequest {
    public int TicketId { get; set; }
    public int UserId { get; set; }
    public int ApprovementStageNumber { get; set; }
}

public class TicketRequest : WebApiRequest, ITicketRequest {
    public TicketTableType TicketTableType { get; set; }

    public int PageNumber { get; set; }

    public int PageSize { get; set; }

    public List<IColumnFilterData> Filters { get; set; } = [];

    public List<IColumnOrderData> Sorts { get; set; } = [];

}

/// <summary>
/// Every scalar field is wrapped in Optional, unlike the nullable and plain fields of
/// CreateTicketRequest; Properties and Values are not wrapped and start with an instance.
/// </summary>
public class UpdateTicketRequest : UpdateRequest, IUpdateTicketRequest {
    public Optional<string> Name { get; set; }
    public Optional<string> Description { get; set; }
    public Optional<string> Number { get; set; }
    public Optional<IIdentifiableObject> StructureItem { get; set; }
    public Optional<IIdentifiableObject> TicketObject { get; set; }
    public Optional<TicketNature> Nature { get; set; }
    public Optional<TicketPriority> Priority { get; set; }
    public Optional<DateTime> PlannedDateOfCompletion { get; set; }
    public Optional<string> StructureItemLocationNote { get; set; }
    /// <summary>
    /// The two reset flags appear only on the update request, not on CreateTicketRequest.
    /// </summary>
    public Optional<bool> IsNeededToResetExecutors { get; set; }
    public Optional<bool> IsNeededToResetApprovers { get; set; }
    public Optional<string> ObjectLocationNote { get; set; }
    public List<IPropertyValueItem> Properties { get; set; } = [];
    /// <summary>
    /// Values defaults to a new AblePropertyValuesRequest, so it is non-null unless a caller
    /// assigns null.
    /// </summary>
    public IAblePropertyValuesRequest Values { get; set; } = new AblePropertyValuesRequest();

}
