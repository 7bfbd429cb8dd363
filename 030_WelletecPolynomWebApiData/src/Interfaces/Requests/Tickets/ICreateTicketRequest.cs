using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Tickets;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Tickets;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Tickets;

/// <summary>
/// Deserialises as CreateTicketRequest. Nature, priority and planned date are the only nullable
/// fields. Property values come in two forms, the Values request and the Properties list, and both
/// are declared.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateTicketRequest))]
public interface ICreateTicketRequest : IWebApiRequest
{
    /// <summary>
    /// Имя
    /// </summary>
    string Name { get; set; }

    /// <summary>
    /// Описание
    /// </summary>
    string Description { get; set; }

    /// <summary>
    /// Элемент структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }

    /// <summary>
    /// Идентификатор объекта системы, для которого создается задача
    /// </summary>
    IIdentifiableObject TicketObject { get; set; }

    /// <summary>
    /// Приоритет
    /// </summary>
    TicketNature? Nature { get; set; }

    /// <summary>
    /// Срочность
    /// </summary>
    TicketPriority? Priority { get; set; }

    /// <summary>
    /// Запланированная дата выполнения
    /// </summary>
    DateTime? PlannedDateOfCompletion { get; set; }

    /// <summary>
    /// Значения свойств
    /// </summary>
    IAblePropertyValuesRequest Values { get; set; }

    /// <summary>
    /// Значения свойств
    /// </summary>
    List<IPropertyValueItem> Properties { get; set; }

    /// <summary>
    /// Параметры прикрепленных файлов
    /// </summary>
    List<ITicketFileNameInfo> FileNames { get; set; }
}
