/*
 * Defines the serialized response that pairs a group object and a location string with a set of
 * property values. Because of FallBackToBaseType, an implementation other than
 * GetDataByConstructorLocationResponse is written using this interface's members instead of
 * throwing.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetDataByConstructorLocationResponse ) )]

public interface IGetDataByConstructorLocationResponse
{

    IIdentifiableObject Group { get; set; }
    string Location { get; set; }

    /// <summary>
    /// Both keys and values are plain strings, so every property value reaches the client as text,
    /// whatever its type on the server.
    /// </summary>
    Dictionary<string, string> PropertyValues { get; set; }

}
