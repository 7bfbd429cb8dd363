/*
 * Describes one link instance that can own property values, with a link and an item on each side.
 * Items are held as IIdentifiableObject references. LinkInstance is the registered subtype, and
 * other implementations fall back to this interface's members.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.Links;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkInstance))]
public interface ILinkInstance : IHaveId, IPropertyValueOwner, IAccessControlObject
{
    ILink SourceLink { get; set; }
    ILink DestinationLink { get; set; }

    IIdentifiableObject SourceLinkableItem { get; set; }
    IIdentifiableObject DestinationLinkableItem { get; set; }
}
