/*
 * Assigns a user to an approval stage of a ticket. The ticket, user and stage are all plain
 * integers rather than identifiable objects.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Here UserId is a non-nullable int, while IExecuteBusinessProcessCommandTicketRequest declares it
/// as int?. SetApprovementStageUserTicketRequest is registered without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(SetApprovementStageUserTicketRequest))]
public interface ISetApprovementStageUserTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор запроса
    /// </summary>
    int TicketId { get; set; }

    /// <summary>
    /// Идентификатор пользователя системы
    /// </summary>
    int UserId { get; set; }

    /// <summary>
    /// Этап согласования
    /// </summary>
    int ApprovementStageNumber { get; set; }
}
