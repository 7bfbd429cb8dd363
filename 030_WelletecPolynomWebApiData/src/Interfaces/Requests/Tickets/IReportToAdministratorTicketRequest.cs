/*
 * Sends a ticket to an administrator, carrying the integer ticket id and a comment string.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Its members match IRevokeTicketRequest exactly. ReportToAdministratorTicketRequest is the
/// registered class and is written without a type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ReportToAdministratorTicketRequest))]
public interface IReportToAdministratorTicketRequest : IWebApiRequest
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
