using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;
using Welletec.Polynom.Web.Api.Data.Models.RestrictedLists;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.RestrictedLists.RestrictedListGroupPropertyOwnerItem))]
public interface IRestrictedListGroupPropertyOwnerItem : IIdentifiableObject, IAccessControlObject
{
    INamedObject RestrictedList { get; set; }
    INamedObject GroupPropertyOwner { get; set; }
    bool Value { get; set; }
}
