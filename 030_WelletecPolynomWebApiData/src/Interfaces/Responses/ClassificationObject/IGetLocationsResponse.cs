/*
 * Defines a response contract that wraps a list of locateable objects, with GetLocationsResponse
 * registered as its implementation.
 */
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.ClassificationObject;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.ClassificationObject;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetLocationsResponse ) )]

public interface IGetLocationsResponse
{

    List<ILocateableObject> Objects { get; set; }

}
