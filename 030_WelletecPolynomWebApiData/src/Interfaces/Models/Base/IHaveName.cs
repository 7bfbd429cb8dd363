/*
 * Exposes a settable Name string, serialized through the registered HaveName or, for unregistered
 * implementations, the interface shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveName))]
public interface IHaveName
{
    /// <summary>
    /// Order int.MinValue sorts Name ahead of every property left at the default order 0, so it is
    /// written first.
    /// </summary>
    [JsonPropertyOrder(int.MinValue)]
    string Name { get; set; }
}
