/*
 * Revokes a ticket, carrying the integer ticket id and a non-nullable comment.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Only the interface and its registered class, RevokeTicketRequest, separate this payload from
/// IReportToAdministratorTicketRequest, which has the same members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RevokeTicketRequest))]
public interface IRevokeTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор запроса
    /// </summary>
    int TicketId { get; set; }

    /// <summary>
    /// Комментарий
    /// </summary>
    string Note { get; set; }
}
