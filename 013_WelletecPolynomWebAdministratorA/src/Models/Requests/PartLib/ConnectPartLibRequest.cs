/*
 * Carries a nullable session id and a nullable name, without the `WebApiRequest` base.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib
{
    public class ConnectPartLibRequest : IConnectPartLibRequest
    {
        public string? SessionId { get; set; }
        public string? Name { get; set; }
    }
}
