/*
 * Carries only a nullable session id, without the `WebApiRequest` base.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib
{
    public class DisconnectPartLibRequest : IDisconnectPartLibRequest
    {
        public string? SessionId { get; set; }
    }
}
