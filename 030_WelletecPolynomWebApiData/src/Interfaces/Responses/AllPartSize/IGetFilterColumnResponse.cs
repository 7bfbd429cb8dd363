/*
 * Defines a response contract that holds only a list of filter tables, and registers
 * GetFilterColumnResponse as its serializable implementation, with unregistered types falling back
 * to this interface.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.AllPartSizes;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Responses.AllPartSize;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.AllPartSize;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetFilterColumnResponse ) )]

public interface IGetFilterColumnResponse
{

    List<IFactoryFilterTable> Tables { get; set; }

}
