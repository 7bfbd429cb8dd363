/*
 * Pairs a link definition end with a linkable item. LinkableItem is typed ILinkable, whose own
 * attribute lets Linkable values keep their full members when this info is serialized.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkedPropertyInfo))]
public interface ILinkedPropertyInfo
{
    ILinkDefinitionEnd LinkDefinitionEnd { get; set; }
    ILinkable LinkableItem { get; set; }
}
