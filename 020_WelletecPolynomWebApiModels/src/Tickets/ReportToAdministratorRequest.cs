/*
 * Carries a ticket id and an optional note for a report to the administrator.
 */
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class ReportToAdministratorRequest : WebApiRequest
    {
        public int TicketId { get; set; }

        public string? Note { get; set; }
    }
}
