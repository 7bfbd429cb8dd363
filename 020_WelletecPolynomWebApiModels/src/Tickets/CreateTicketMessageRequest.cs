/*
 * Pairs a source object reference with the message text. Both properties start as new empty
 * values, so a freshly built instance holds no null here.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class CreateTicketMessageRequest : WebApiRequest
    {
        public IdentifiableObject Source { get; set; } = new IdentifiableObject();
        public string Text { get; set; } = string.Empty;
    }
}
