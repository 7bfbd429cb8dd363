using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Attributes;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Requests.Base;
using Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists;
using Welletec.Polynom.Web.Api.Data.Interfaces.Requests.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Requests.RestrictedLists;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Requests.RestrictedLists.AddOwnerRestrictedListRequest))]
public interface IAddOwnerRestrictedListRequest : IIdentifierRequest
{
    IIdentifiableObject Owner { get; set; }
}
