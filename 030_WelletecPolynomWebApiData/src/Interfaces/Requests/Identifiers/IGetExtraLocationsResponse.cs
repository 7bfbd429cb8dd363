/*
 * Describes a response carrying a list of extra location strings; serializing through this
 * interface writes the registered GetExtraLocationsResponse, else the interface shape.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Response.Identifiers;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Identifiers;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(GetExtraLocationsResponse))]
public interface IGetExtraLocationsResponse
{
    List<string> ExtraLocations { get; set; }
}
