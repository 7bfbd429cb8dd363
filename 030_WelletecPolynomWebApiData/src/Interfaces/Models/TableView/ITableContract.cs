/*
 * Describes a named table-view contract as a list of properties, each flagged by whether the table
 * shows it.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.TableView;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;

/// <summary>
/// Members typed as this interface serialize with TableContract's shape, and unregistered
/// implementations fall back to the interface's members instead of failing.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TableContract))]
public interface ITableContract : INamedObject
{
    /// <summary>
    /// Содержит список всех свойств, входящих в контракт объектов
    /// </summary>
    List<ITableContractProperty> Properties { get; set; }
}
