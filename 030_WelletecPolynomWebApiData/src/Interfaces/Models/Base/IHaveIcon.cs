/*
 * Exposes an integer icon code and an optional color, serialized through the registered HaveIcon
 * or the interface shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(HaveIcon))]
public interface IHaveIcon
{
    public int IconCode { get; set; }
    /// <summary>
    /// Nullable, so a missing color is distinct from a color value of 0.
    /// </summary>
    public int? IconColor { get; set; }
}
