/*
 * Sends a structure object together with a non-nullable list of column identifiers to update that
 * user's columns.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Requests.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Its members match IUpdatePositionOfColumnsRequest exactly, so the list's meaning depends on
/// which request type is sent. UpdateColumnsForUserRequest is the registered class.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(UpdateColumnsForUserRequest))]
public interface IUpdateColumnsForUserRequest : IWebApiRequest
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
