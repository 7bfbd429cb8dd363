/*
 * RabbitMQ broker settings that add a virtual host and optional SSL to the generic broker
 * contract.
 */
namespace Welletec.Polynom.Wrapper.Security.Extensions.Model.ExternalAuthorizations;

public interface IRabbitMqConfiguration : IBrokerConfiguration
{
    /// <summary>
    /// Виртуальный хост RabbitMQ.
    /// </summary>
    string VirtualHost { get; set; }

    IRabbitMqConfigurationData Data { get; }

    ISslConfiguration SslConfiguration { get; }

    bool UseSsl { get; set; }

    /// <summary>
    /// SslConfiguration has no setter, so SSL settings are attached only through this method.
    /// </summary>
    void SetSslConfiguration(ISslConfiguration sslConfiguration);
}
