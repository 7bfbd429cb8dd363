using System.Text.Json.Serialization;

using Microsoft.Extensions.Configuration;

namespace Welletec.Common.Web.Server.Configuration.DataModels;

/// <summary>
/// Internal form bound from configuration through ConfigurationKeyName; its keys match the JSON
/// names so one settings file shape serves both.
/// </summary>
internal record RabbitMqConfig: IRabbitMqConfig
{
    /// <summary>
    /// RabbitMQ host name.
    /// </summary>
    [JsonPropertyName("host")]
    [ConfigurationKeyName("host")]
    public string Host { get; set; }

    /// <summary>
    /// RabbitMQ client port.
    /// </summary>
    [JsonPropertyName("port")]
    [ConfigurationKeyName("port")]
    public int Port { get; set; }

    /// <summary>
    /// RabbitMQ API port.
    /// </summary>
    [JsonPropertyName("apiPort")]
    [ConfigurationKeyName("apiPort")]
    public int ApiPort { get; set; }

    /// <summary>
    /// RabbitMQ virtual host.
    /// </summary>
    [JsonPropertyName("virtualHost")]
    [ConfigurationKeyName("virtualHost")]
    public string VirtualHost { get; set; }

    /// <summary>
    /// RabbitMQ user name.
    /// </summary>
    [JsonPropertyName("user")]
    [ConfigurationKeyName("user")]
    public string User { get; set; }

    /// <summary>
    /// RabbitMQ user password.
    /// </summary>
    [JsonPropertyName("password")]
    [ConfigurationKeyName("password")]
    public string Password { get; set; }

    /// <summary>
    /// RabbitMQ SSL options.
    /// </summary>
    [JsonPropertyName("ssl")]
    [ConfigurationKeyName("ssl")]
    public RabbitMqSslConfig Ssl { get; set; }

    /// <summary>
    /// Explicit implementation exposes the nested record through the interface type while keeping
    /// the concrete RabbitMqSslConfig property for the configuration binder, which needs a settable
    /// concrete type.
    /// </summary>
    IRabbitMqSslConfig IRabbitMqConfig.Ssl => Ssl;

    /// <summary>
    /// Initializes a new instance of the <see cref="RabbitMqConfig"/> class.
    /// </summary>
    public RabbitMqConfig()
    {
        // Defaults apply only when configuration omits a key; bound values overwrite them. Unlike
        // the DTO, ApiPort is not set here and stays 0 when unconfigured.
        Host = "localhost";
        Port = 5672;
        VirtualHost = "/";
        User = string.Empty;
        Password = string.Empty;
        // Created up front so Ssl is non-null even without an "ssl" section, letting callers read
        // Ssl.Enabled without a null check.
        Ssl = new RabbitMqSslConfig();
    }
}
