/*
 * Named, access-controlled group of link definitions. Values whose runtime type is
 * LinkDefinitionGroup are serialized with that class's members, and any other implementation is
 * serialized with this interface's members only.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkDefinitionGroup))]
public interface ILinkDefinitionGroup : INamedObject, IAccessControlObject, IHaveWriteAccess
{
    IIdentifiableObject ParentGroup { get; set; }
}
