/*
 * Carries only a nullable session id, without the base.
 */
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Requests.PartLib;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Requests.PartLib
{
    public class GetPartLibPathRequest : IGetPartLibPathRequest
    {
        public string? SessionId { get; set; }
    }
}
