using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Responses.Sso;

namespace Welletec.Polynom.Web.Api.Data.Responses.Sso;

public class GetConsumerResponse : IGetConsumerResponse
{
    public string? ServerName { get; set; }
    public bool UseServerForConsume { get; set; }
}
