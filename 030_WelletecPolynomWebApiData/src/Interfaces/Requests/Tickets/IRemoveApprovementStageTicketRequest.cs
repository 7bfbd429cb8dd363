/*
 * Removes an approval stage from a ticket. Both are identified by plain integers: the ticket id
 * and the stage number.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Both members are non-nullable ints, so a ticket and a stage are always given as numbers.
/// RemoveApprovementStageTicketRequest is registered without a discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(RemoveApprovementStageTicketRequest))]
public interface IRemoveApprovementStageTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор запроса
    /// </summary>
    int TicketId { get; set; }

    /// <summary>
    /// Этап согласования
    /// </summary>
    int ApprovementStageNumber { get; set; }
}
