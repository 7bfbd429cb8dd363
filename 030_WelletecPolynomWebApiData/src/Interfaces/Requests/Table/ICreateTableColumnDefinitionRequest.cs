/*
 * Links a column definition to a structure object. Both identifiers are non-nullable identifiable
 * objects.
 */
using Welletec.Polynom.Web.Api.Data.Requests.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Table;

/// <summary>
/// Unlike most request interfaces here, it does not inherit IWebApiRequest, so these two
/// identifiers are its whole contract. CreateTableColumnDefinitionRequest serializes with its own
/// properties.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(CreateTableColumnDefinitionRequest))]
public interface ICreateTableColumnDefinitionRequest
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
