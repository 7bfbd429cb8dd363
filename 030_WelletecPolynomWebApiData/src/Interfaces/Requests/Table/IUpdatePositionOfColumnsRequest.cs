/*
 * Sends a structure object and a list of column identifiers for repositioning columns. No index
 * field is declared, so positions can only come from the order of the list.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Its shape is identical to IUpdateColumnsForUserRequest. UpdatePositionOfColumnsRequest is the
/// registered class and is written without a type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdatePositionOfColumnsRequest))]
public interface IUpdatePositionOfColumnsRequest : IWebApiRequest
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
    /// <summary>
    /// Идентификаторы колонок
    /// </summary>
    List<IIdentifiableObject> TableColumnDefinitions { get; set; }
}
