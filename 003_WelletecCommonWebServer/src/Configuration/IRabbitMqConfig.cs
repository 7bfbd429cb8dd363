/*
 * Read-only RabbitMQ connection settings: broker address, virtual host, credentials, a separate
 * API port and TLS options.
 */
namespace Welletec.Common.Web.Server.Configuration
{
    public interface IRabbitMqConfig
    {
        public string Host { get; }
        public int Port { get; }
        public string VirtualHost { get; }
        public string User { get;}
        public string Password { get; }
        public int ApiPort { get; }
        public IRabbitMqSslConfig Ssl { get; }
    }
}
