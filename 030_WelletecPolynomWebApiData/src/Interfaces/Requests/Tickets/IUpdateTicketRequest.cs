using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.Tickets.UpdateTicketRequest))]
public interface IUpdateTicketRequest : IUpdateRequest
{
    Optional<string> Name { get; set; }
    Optional<string> Description { get; set; }
    Optional<string> Number { get; set; }
    Optional<IIdentifiableObject> StructureItem { get; set; }
    Optional<IIdentifiableObject> TicketObject { get; set; }
    Optional<TicketNature> Nature { get; set; }
    Optional<TicketPriority> Priority { get; set; }
    Optional<DateTime> PlannedDateOfCompletion { get; set; }
    Optional<string> StructureItemLocationNote { get; set; }
    Optional<bool> IsNeededToResetExecutors { get; set; }
    Optional<bool> IsNeededToResetApprovers { get; set; }
    Optional<string> ObjectLocationNote { get; set; }
    List<IPropertyValueItem> Properties { get; set; }
    IAblePropertyValuesRequest Values { get; set; }
}
