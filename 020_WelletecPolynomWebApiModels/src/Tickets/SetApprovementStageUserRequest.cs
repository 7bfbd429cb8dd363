/*
 * Assigns a user id to one numbered approvement stage of a ticket, with all three values given as
 * plain integers.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class SetApprovementStageUserRequest : WebApiRequest
    {
        public int TicketId { get; set; }

        public int UserId { get; set; }

        public int ApprovementStageNumber { get; set; }
    }
}
