using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Deserialises as CreateCommentTicketRequest. Source can refer either to a history record or to a
/// ticket, and the text is non-nullable.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateCommentTicketRequest))]
public interface ICreateCommentTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Квалификатор записи истории, или запроса на обработку запроса
    /// </summary>
    IIdentifiableObject Source { get; set; }

    /// <summary>
    /// Текст комментария
    /// </summary>
    string Text { get; set; }
}
