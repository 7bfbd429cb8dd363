/*
 * Defines a response that returns a list of table contracts, with GetColumnsInfoResponse
 * registered as its serializable implementation.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.TableView;
using Welletec.Polynom.Web.Api.Data.Responses.Table;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Table;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetColumnsInfoResponse ) )]

public interface IGetColumnsInfoResponse
{

    List<ITableContract> Contracts { get; set; }

}
