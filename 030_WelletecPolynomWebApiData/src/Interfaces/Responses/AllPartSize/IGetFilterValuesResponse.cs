/*
 * Defines a response that returns one element factory along with the property owner, value,
 * definition and measure entity collections it inherits. Unregistered implementations serialize
 * through this interface's contract.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetFilterValuesResponse ) )]

public interface IGetFilterValuesResponse : IPropertyOwnerContainer, IPropertyValueContainer, IPropertyDefinitionContainer
  , IMeasureEntityContainer

{

    /// <summary>
    /// Holds a single object rather than a list, unlike the table-based filter responses next to
    /// it.
    /// </summary>
    IElementFactory ElementFactory { get; set; }

}
