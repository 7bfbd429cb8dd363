/*
 * Declares ticket data access: reading a template, a ticket and its extra properties, and driving
 * its business process through numbered commands. It also covers revoking and reporting, paged
 * table reads, text search, approvement stages, history and comments. Most calls address a ticket
 * by a plain int id, while comment creation and editing take identifiable objects.
 * EditCommentAsync and RemoveCommentAsync require a CancellationToken, while the other methods
 * default it.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Repository;

public interface ITicketRepository : IRepository<ITicket>
{
    Task<IPropertyOwnerResponse> GetTemplateAsync(CancellationToken cancellationToken = default);
    
    Task<ITicket> GetByIdAsync(int ticketId, IdentifiableObjectType typeId, CancellationToken cancellationToken = default);
    
    Task<IPropertyOwnerResponse> GetAdditionalPropertiesAsync(int ticketId, CancellationToken cancellationToken = default);
    
    Task<List<IBusinessProcessDisplayItem>> GetBusinessProcessDisplayItemsAsync(int ticketId, CancellationToken cancellationToken = default);
    
    Task<List<IBusinessProcessCommand>> BusinessProcessCommandsAsync(int ticketId, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// userId is a nullable int, so a command can be executed without naming a user, while note
    /// travels as free text.
    /// </summary>
    Task ExecuteBusinessProcessCommandAsync(int ticketId, int commandNumber, string note, int? userId, CancellationToken cancellationToken = default);
    
    Task RevokeAsync(int ticketId, string note, CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Filters and sorts arrive as lists of column data, and TicketTableType selects the ticket
    /// table, paged by pageNumber and pageSize.
    /// </summary>
    Task<ITable> GetTableAsync(List<IColumnFilterData> filters, List<IColumnOrderData> sorts, TicketTableType type, int pageNumber, int pageSize, CancellationToken cancellationToken = default);
    
    Task<IAblePropertyValues> GetUniqueCellValuesAsync(IIdentifiableObject propertyQualifierId, CancellationToken cancellationToken = default);
    
    Task<ITicket> CreateAsync(ICreateTicketRequest request, CancellationToken cancellationToken = default);

    Task<ITicket> UpdateAsync(IUpdateTicketRequest request, CancellationToken cancellationToken = default);

    Task DeleteAsync(int ticketId, CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes no stage number and returns the whole updated ticket, whereas removal and user
    /// assignment address a stage by approvementStageNumber and return nothing.
    /// </summary>
    Task<ITicket> AddApprovementStageAsync(int ticketId, CancellationToken cancellationToken = default);

    Task RemoveApprovementStageAsync(int ticketId, int approvementStageNumber, CancellationToken cancellationToken = default);

    Task SetApprovementStageUserAsync(int ticketId, int approvementStageNumber, int userId, CancellationToken cancellationToken = default);
    
    Task ReportToAdministratorAsync(int ticketId, string note, CancellationToken cancellationToken = default);

    /// <summary>
    /// The two booleans choose whether system events and user comments are requested in the
    /// returned history.
    /// </summary>
    Task<List<ITicketMessage>> GetTicketHistoryAsync(int ticketId, bool systemEvents, bool usersComments,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Returns a plain List of ITicketBaseInfo rather than an IPaginatedList, although pageNumber
    /// and pageSize are passed, so the result carries no paging wrapper.
    /// </summary>
    Task<List<ITicketBaseInfo>> SearchAsync(string searchText, int pageNumber, int pageSize,CancellationToken cancellationToken = default);

    /// <summary>
    /// Takes a source identifiable object rather than a ticket id and returns the created
    /// ITicketMessage, while RemoveCommentAsync addresses a message by int id instead.
    /// </summary>
    Task<ITicketMessage> CreateCommentAsync(IIdentifiableObject source, string text,
        CancellationToken cancellationToken = default);
    
    Task<ITicketMessage> EditCommentAsync(IIdentifiableObject ticketMessageIdentifier, string text,
        CancellationToken cancellationToken);
    
    Task RemoveCommentAsync(int ticketMessageId,
        CancellationToken cancellationToken);
}
