/*
 * Defines a response that names a server and says whether it is used for consuming, with
 * GetConsumerResponse registered for serialization.
 */
using Welletec.Polynom.Web.Api.Data.Responses.Sso;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;

[JsonPolymorphic( UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType )]
[JsonDerivedType( typeof( GetConsumerResponse ) )]

public interface IGetConsumerResponse
{

    /// <summary>
    /// Nullable, so a response may carry no server name.
    /// </summary>
    string? ServerName { get; set; }
    bool UseServerForConsume { get; set; }

}
