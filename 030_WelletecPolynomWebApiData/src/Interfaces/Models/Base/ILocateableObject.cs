/*
 * Combines the identity of IIdentifiableObject with an Applicability value and adds a Location
 * string; serialization through the interface uses the registered LocateableObject.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LocateableObject))]
public interface ILocateableObject : IIdentifiableObject, IHaveApplicability
{
    string Location { get; set; }
}
