/*
 * Holds an access-controlled list of column definitions for a table.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.TableView;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// TableSettings is the registered implementation, and others serialize with only the interface
/// members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableSettings))]
public interface ITableSettings : IAccessControlObject
{
    List<ITableColumnDefinition> TableColumnDefinitions { get; set; }
}
