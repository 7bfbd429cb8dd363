/*
 * Carries a ticket id and an optional note for a revoke action.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class RevokeRequest: WebApiRequest
    {
        public int TicketId { get; set; }

        public string? Note { get; set; }
    }
}
