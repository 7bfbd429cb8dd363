/*
 * Carries only a nullable session id and does not derive from `WebApiRequest`.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization
{
    public class RefreshConsumerRequest : IRefreshConsumerRequest
    {
        public string? SessionId { get; set; }
    }
}
