using System.Text.Json.Serialization;

using Welletec.Common.Web.Swagger;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Public JSON form, hidden from the API description by SwaggerExclude; property names must stay in
/// step with RabbitMqConfig.
/// </summary>
[SwaggerExclude]
public record RabbitMqConfigDto
{
    /// <summary>
    /// RabbitMQ host name.
    /// </summary>
    [JsonPropertyName("host")]
    public string Host { get; set; }

    /// <summary>
    /// RabbitMQ client port.
    /// </summary>
    [JsonPropertyName("port")]
    public int Port { get; set; }

    /// <summary>
    /// RabbitMQ API port.
    /// </summary>
    [JsonPropertyName("apiPort")]
    public int ApiPort { get; set; }

    /// <summary>
    /// RabbitMQ virtual host.
    /// </summary>
    [JsonPropertyName("virtualHost")]
    public string VirtualHost { get; set; }

    /// <summary>
    /// RabbitMQ user name.
    /// </summary>
    [JsonPropertyName("user")]
    public string User { get; set; }

    /// <summary>
    /// RabbitMQ user password.
    /// </summary>
    [JsonPropertyName("password")]
    public string Password { get; set; }

    /// <summary>
    /// RabbitMQ SSL options.
    /// </summary>
    [JsonPropertyName("ssl")]
    public RabbitMqSslConfigDto Ssl { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="RabbitMqConfigDto"/> class.
    /// </summary>
    public RabbitMqConfigDto()
    {
        Host = "localhost";
        Port = 5672;
        // This form defaults ApiPort to 15672 while RabbitMqConfig leaves it 0, so an omitted
        // apiPort yields different values depending on which form is read.
        ApiPort = 15672;
        VirtualHost = "/";
        User = string.Empty;
        Password = string.Empty;
        // Non-null nested options so serializing a default instance writes an "ssl" object instead
        // of null.
        Ssl = new RabbitMqSslConfigDto();
    }
}
