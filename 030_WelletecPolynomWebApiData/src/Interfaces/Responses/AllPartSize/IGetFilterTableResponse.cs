/*
 * Defines a response that carries element filter tables together with the property owner, value,
 * definition and measure entity collections it inherits. GetFilterTableResponse is its registered
 * implementation.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners.Container;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetFilterTableResponse ) )]

public interface IGetFilterTableResponse : IPropertyOwnerContainer

  , IPropertyValueContainer, IPropertyDefinitionContainer, IMeasureEntityContainer
{

    /// <summary>
    /// Holds the element-level filter table type, not the IFactoryFilterTable list used by
    /// IGetFilterColumnResponse.
    /// </summary>
    List<IElementFactoryFilterTable> Tables { get; set; }

}
