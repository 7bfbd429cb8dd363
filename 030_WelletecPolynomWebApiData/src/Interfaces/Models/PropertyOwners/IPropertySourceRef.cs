using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.PropertySourceRef))]
public interface IPropertySourceRef : IIdentifiableObject
{
    string Id { get; set; }
    string AbsoluteCode { get; set; }
    bool IsLinked { get; set; }
    IIdentifiableObject? Definition { get; set; }
    IIdentifiableObject? OwnerContract { get; set; }
    IIdentifiableObject? LinkDefinitionEnd { get; set; }
    IIdentifiableObject? LinkedConceptPropertySource { get; set; }
    bool WriteAccess { get; set; }
}
