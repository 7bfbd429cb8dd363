/*
 * Defines a response with the same two members as IGetConsumerResponse, kept as a separate
 * contract with RefreshConsumerResponse registered for it.
 */
using Welletec.Polynom.Web.Api.Data.Responses.Sso;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( RefreshConsumerResponse ) )]

public interface IRefreshConsumerResponse
{

    string? ServerName { get; set; }
    bool UseServerForConsume { get; set; }

}
