using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Deserialises as ExecuteBusinessProcessCommandTicketRequest. The command is chosen by number, and
/// UserId is only needed for processes that run without a user.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ExecuteBusinessProcessCommandTicketRequest))]
public interface IExecuteBusinessProcessCommandTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор запроса
    /// </summary>
    int TicketId { get; set; }

    /// <summary>
    /// Номер команды
    /// </summary>
    int CommandNumber { get; set; }

    /// <summary>
    /// Комментарий
    /// </summary>
    string Note { get; set; }

    /// <summary>
    /// Идентификатор пользователя системы, от имени которого выполняется команда в процессе заявки без пользователя
    /// </summary>
    int? UserId { get; set; }
}
