/*
 * Holds RabbitMQ connection settings, bound from JSON or configuration under matching camelCase
 * keys. Unset values fall back to host localhost, the standard AMQP port 5672, virtual host "/"
 * and empty credentials, so a section giving only user and password still points at a local
 * broker.
 */
using Microsoft.Extensions.Configuration;
using System.Text.Json.Serialization;

namespace Welletec.Common.Web.Server.Configuration
{
    internal record RabbitMqConfig
    {
        [JsonPropertyName("host")]
        [ConfigurationKeyName("host")]
        public string Host { get; set; } = "localhost";

        [JsonPropertyName("port")]
        [ConfigurationKeyName("port")]
        public int Port { get; set; } = 5672;

        /// <summary>
        /// With no initializer, this is 0 unless configured.
        /// </summary>
        [JsonPropertyName("apiPort")]
        [ConfigurationKeyName("apiPort")]
        public int ApiPort { get; set; }

        [JsonPropertyName("virtualHost")]
        [ConfigurationKeyName("virtualHost")]
        public string VirtualHost { get; set; } = "/";

        [JsonPropertyName("user")]
        [ConfigurationKeyName("user")]
        public string User { get; set; } = string.Empty;

        [JsonPropertyName("password")]
        [ConfigurationKeyName("password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Created eagerly, so Ssl is not null when the ssl key is missing.
        /// </summary>
        [JsonPropertyName("ssl")]
        [ConfigurationKeyName("ssl")]
        public RabbitMqSslConfig Ssl { get; set; } = new();
    }
}
