using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Sso;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Models.Sso;

/// <inheritdoc cref="IRabbitMqConfiguration"/>
public class RabbitMqConfiguration : BrokerConfiguration, IRabbitMqConfiguration
{
    /// <inheritdoc cref="IRabbitMqConfiguration.UseSsl"/>
    public bool UseSsl { get; set; }

    /// <inheritdoc cref="IRabbitMqConfiguration.VirtualHost"/>
    public string VirtualHost { get; set; } = string.Empty;

    /// <inheritdoc cref="IRabbitMqConfiguration.SslConfiguration"/>
    public ISslConfiguration SslConfiguration { get; set; } = new SslConfiguration();
}
