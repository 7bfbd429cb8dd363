/*
 * Carries a nullable session id and a `UseServerForConsume` flag that is false unless set.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.ExternalAuthorization;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.ExternalAuthorization
{
    public class UseConsumerRequest : IUseConsumerRequest
    {
        public string? SessionId { get; set; }

        public bool UseServerForConsume { get; set; }
    }
}
