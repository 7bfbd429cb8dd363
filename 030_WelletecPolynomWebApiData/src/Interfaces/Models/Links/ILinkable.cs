/*
 * Pairs a linked element with an owner group, both held as IIdentifiableObject references, under
 * access control. Linkable values serialize with their own members, and other implementations fall
 * back to this interface.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Links.Linkable))]
public interface ILinkable : IAccessControlObject
{
    IIdentifiableObject LinkedElement { get; set; }
    IIdentifiableObject OwnerGroup { get; set; }
}
