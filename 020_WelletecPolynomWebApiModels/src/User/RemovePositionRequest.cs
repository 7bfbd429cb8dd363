/*
 * Identifies a user and a position by integer ids.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.User
{
    public class RemovePositionRequest : WebApiRequest
    {
        public int UserId { get; set; }

        public int PositionId { get; set; }
    }
}
