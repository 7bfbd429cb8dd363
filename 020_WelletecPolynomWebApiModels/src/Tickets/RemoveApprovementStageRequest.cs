/*
 * Names a ticket and the number of the approvement stage to remove from it.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class RemoveApprovementStageRequest : WebApiRequest
    {
        public int TicketId { get; set; }
        public int ApprovementStageNumber { get; set; }
    }
}
