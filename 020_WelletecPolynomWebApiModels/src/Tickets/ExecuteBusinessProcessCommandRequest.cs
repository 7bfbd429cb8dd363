/*
 * Identifies a ticket and the number of a command to execute on it, with an optional note and an
 * optional user id.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class ExecuteBusinessProcessCommandRequest : WebApiRequest
    {
        public int TicketId { get; set; }

        public int CommandNumber { get; set; }

        public string? Note { get; set; }

        public int? UserId { get; set; }
    }
}
