/*
 * Classifiable element with an icon and access rights. It is serialized as LinkedElement when that
 * is the runtime type, and otherwise with this interface's members.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Data.Models.Links;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Links;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkedElement))]
public interface ILinkedElement : IClassifiableObject, IHaveIcon, IHaveAccessRight, IAccessControlObject
{
    /// <summary>
    /// The element type is IClassifiableObject, the same contract this element itself implements.
    /// </summary>
    List<IClassifiableObject> MultiCatalogedItems { get; set; }
}
