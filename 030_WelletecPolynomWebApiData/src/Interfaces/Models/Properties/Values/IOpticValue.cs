/*
 * Groups six double lighting parameters: Ambient, Diffuse, Emission, Shininess, Specularity and
 * Transparency. None of them is nullable, so each always has a numeric value.
 */
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(OpticValue))]
public interface IOpticValue
{
    double Ambient { get; set; }
    double Diffuse { get; set; }
    double Emission { get; set; }
    double Shininess { get; set; }
    double Specularity { get; set; }
    double Transparency { get; set; }
}
