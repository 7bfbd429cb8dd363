using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.Tickets;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;

/// <summary>
/// Интерфейс базовой информации о заявке
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TicketBaseInfo))]
public interface ITicketBaseInfo : INamedObject, IHaveIcon, IHaveId
{
    /// <summary>
    /// Номер заявки
    /// </summary>
    string Number { get; set; }
}
