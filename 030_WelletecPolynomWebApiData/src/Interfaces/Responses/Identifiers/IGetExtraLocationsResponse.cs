/*
 * Defines a response holding extra locations as plain strings, with GetExtraLocationsResponse
 * registered as its implementation.
 */
using Welletec.Polynom.Web.Api.Data.Responses.Identifiers;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Identifiers;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetExtraLocationsResponse ) )]

public interface IGetExtraLocationsResponse
{

    List<string> ExtraLocations { get; set; }

}
