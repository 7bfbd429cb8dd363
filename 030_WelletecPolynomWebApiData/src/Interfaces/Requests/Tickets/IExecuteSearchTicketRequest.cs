/*
 * Searches tickets by text, combining a search string with the paging members of
 * IPaginatedRequest.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// SearchText is declared non-nullable. ExecuteSearchTicketRequest is the registered
/// implementation, and unregistered ones fall back to this interface's members when serialized.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ExecuteSearchTicketRequest))]
public interface IExecuteSearchTicketRequest : IPaginatedRequest, IWebApiRequest
{
    /// <summary>
    /// Строка для проверки
    /// </summary>
    string SearchText { get; set; }
}
