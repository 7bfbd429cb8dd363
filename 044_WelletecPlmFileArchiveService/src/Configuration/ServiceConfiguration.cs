/*
 * Holds the listener settings read from JSON under the constant keys. The port defaults to 8089,
 * while the host and the private certificate path have no default.
 */
using System.Text.Json.Serialization;

namespace Welletec.Plm.FileArchiveService.Configuration
{
    public record ServiceConfiguration
    {
        public const string ParameterServerePort = "port";

        [JsonPropertyName(ParameterServerePort)]
        public int Port { get; set; } = 8089;

        public const string ParameterServerHost = "host";

        /// <summary>
        /// Address to listen on; null listens on every interface.
        /// </summary>
        [JsonPropertyName(ParameterServerHost)]
        public string Host { get; set; }

        public const string ParameterServerCertificatePath = "privateCertPath";

        [JsonPropertyName(ParameterServerCertificatePath)]
        public string PrivateCertPath { get; set; }
    }
}
