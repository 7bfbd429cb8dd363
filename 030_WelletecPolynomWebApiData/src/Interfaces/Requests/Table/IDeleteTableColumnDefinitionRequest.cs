/*
 * Removes a column definition from a structure object, using the same two non-nullable identifiers
 * as ICreateTableColumnDefinitionRequest.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// It also does not inherit IWebApiRequest. DeleteTableColumnDefinitionRequest is the registered
/// class and is written without a type discriminator.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(DeleteTableColumnDefinitionRequest))]
public interface IDeleteTableColumnDefinitionRequest
{
    /// <summary>
    /// Идентификатор объекта структуры
    /// </summary>
    IIdentifiableObject StructureItem { get; set; }
    /// <summary>
    /// Идентификатор колонки
    /// </summary>
    IIdentifiableObject TableColumnDefinition { get; set; }
}
