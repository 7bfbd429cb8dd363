/*
 * The base contract for the typed property values here. It combines an id and access control from
 * its bases with a reference to its definition and the PropertyType that distinguishes the
 * variants.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PropertyValue))]
public interface IPropertyValue : IHaveId, IAccessControlObject
{
    IIdentifiableObject? Definition { get; set; }

    /// <summary>
    /// Type is excluded from JSON, so it is neither written nor read. After deserialization it
    /// holds only what the concrete class sets.
    /// </summary>
    [JsonIgnore]
    PropertyType Type { get; set; }
}
