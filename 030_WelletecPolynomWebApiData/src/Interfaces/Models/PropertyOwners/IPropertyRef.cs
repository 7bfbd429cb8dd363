using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.PropertyOwners.PropertyRef))]
public interface IPropertyRef : INamedObject
{
    string Id { get; set; }
    PropertyType Type { get; set; }
    IIdentifiableObject? Contract { get; set; }
    IIdentifiableObject? Definition { get; set; }
    ILinkedPropertyInfoRef? LinkedPropertyInfo { get; set; }
    IIdentifiableObject? Value { get; set; }
    bool IsOwn { get; set; }
    bool IsLinked { get; set; }
    IIdentifiableObject? ContractPropertySource { get; set; }
    IEvaluationPropertyInfoRef? EvaluationPropertyInfo { get; set; }
    bool WriteAccess { get; set; }
}
