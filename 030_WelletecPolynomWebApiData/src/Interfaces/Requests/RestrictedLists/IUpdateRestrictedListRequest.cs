using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists.UpdateRestrictedListRequest))]
public interface IUpdateRestrictedListRequest : IUpdateRequest
{
    Optional<string> Name { get; set; }
    Optional<string> Description { get; set; }
    Optional<string> Code { get; set; }
    Optional<bool> IsMandatory { get; set; }
}
