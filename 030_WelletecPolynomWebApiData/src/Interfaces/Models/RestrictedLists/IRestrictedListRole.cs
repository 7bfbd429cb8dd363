using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.RestrictedLists;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.RestrictedLists.RestrictedListRole))]
public interface IRestrictedListRole : IIdentifiableObject, IAccessControlObject
{
    IIdentifiableObject Role { get; set; }
    IIdentifiableObject RestrictedList { get; set; }
    bool Value { get; set; }
    string Name { get; set; }
}
