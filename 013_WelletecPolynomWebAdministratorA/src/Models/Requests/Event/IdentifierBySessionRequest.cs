/*
 * Adds a nullable session id to the fields inherited from `IdentifierRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.Event;
using Welletec.Polynom.Web.Api.Data.Requests.Base;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.Event
{
    public class IdentifierBySessionRequest : IdentifierRequest, IIdentifierBySessionRequest
    {
        public string? SessionId { get; set; }
    }
}
