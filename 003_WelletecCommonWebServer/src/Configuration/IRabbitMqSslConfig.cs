/*
 * Read-only TLS settings for RabbitMQ, including a switch that ignores remote certificate chain
 * errors.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface IRabbitMqSslConfig
    {
        bool Enabled { get; }
        string ServerName { get; }
        string CertPath { get; }
        string CertPassphrase { get; }
        bool IgnoreRemoteCertificateChainErrors { get; }
    }
}
