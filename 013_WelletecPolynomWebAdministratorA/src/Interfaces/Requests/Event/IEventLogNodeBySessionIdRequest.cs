/*
 * Request contract for reading event-log nodes by session. It merges the node, paging and tree
 * request contracts and adds a session id. The JSON attributes deserialize it as
 * EventLogNodeBySessionIdRequest, or fall back to the base type for unknown subtypes.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tree;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;

/// <summary>
/// Запрос на получение eventlog по id сессии
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(EventLogNodeBySessionIdRequest))]
public interface IEventLogNodeBySessionIdRequest : IEventLogNodeRequest, IPaginatedRequest, IWebApiRequest, IEventLogTreeRequest
{
    /// <summary>
    /// Id сессии
    /// </summary>
    string SessionId { get; set; }

    /// <summary>
    /// The new modifier hides an inherited PageNumber, so access through this interface binds here
    /// while access through a base interface binds to the base member.
    /// </summary>
    new int PageNumber { get; set; }

    /// <summary>
    /// PageSize is hidden the same way as PageNumber.
    /// </summary>
    new int PageSize { get; set; }
}
