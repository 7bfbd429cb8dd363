/*
 * Gathers the input for creating a ticket: name, description, property values in two forms,
 * optional structure item and ticket object references, nature, priority, planned completion date
 * and attached file names. Both collections start empty, while the other references and enums are
 * nullable, so a field that was never given can be told apart from one that was.
 */
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.PropertyContainer;
using Welletec.Polynom.Web.Api.Data.Tickets;
using Welletec.Polynom.Web.Api.Data.ValueData;
using Welletec.Polynom.Web.Api.Models.Common;

namespace Welletec.Polynom.Web.Api.Models.Tickets
{
    public class CreateTicketRequest : WebApiRequest
    {
        public string? Name { get; set; } 
        public string? Description { get; set; }
        public AblePropertyValues Values { get; set; }= new AblePropertyValues();
        public List<PropertyValueItem> Properties { get; set; } = new List<PropertyValueItem>();
        public IdentifiableObject? StructureItem { get; set; }
        public IdentifiableObject? TicketObject { get; set; }
        public TicketNature? Nature { get; set; }
        public TicketPriority? Priority { get; set; }
        public DateTime? PlannedDateOfCompletion { get; set; }
        /// <summary>
        /// Declared nullable but set to an empty list, so it is null only when a caller assigns
        /// null; readers must handle both an empty list and null.
        /// </summary>
        public List<TicketFileNameInfo>? FileNames { get; set; } = new List<TicketFileNameInfo>();
    }
}
