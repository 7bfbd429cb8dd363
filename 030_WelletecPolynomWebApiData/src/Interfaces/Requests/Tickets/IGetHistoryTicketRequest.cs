using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Combines IIdentifierRequest and IIdentifiableObject, so the ticket identity comes from those
/// bases; the two flags choose which kinds of history entries are returned.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetHistoryTicketRequest))]
public interface IGetHistoryTicketRequest : IIdentifierRequest, IIdentifiableObject, IWebApiRequest
{
    /// <summary>
    /// Логическое значение - извлекать системные события и/или нет
    /// </summary>
    bool SystemEvents { get; set; }

    /// <summary>
    /// Логическое значение - извлекать комментарии пользователей и/или нет
    /// </summary>
    bool UsersComments { get; set; }
}
