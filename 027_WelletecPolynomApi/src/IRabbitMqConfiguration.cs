namespace Welletec.Polynom.Api
{
  /// <summary>
  /// Settings for a RabbitMQ broker.
  /// </summary>
  public interface IRabbitMqConfiguration : IBrokerConfiguration
  {
    /// <summary>
    /// Name of virtual host.
    /// </summary>
    string VirtualHost { get; set; }
    /// <summary>
    /// Switches SSL on or off. The settings it uses are read from SslConfiguration, which is
    /// get-only.
    /// </summary>
    bool UseSsl { get; set; }
    ISslConfiguration SslConfiguration { get; }

    /// <summary>
    /// Checking connection to server.
    /// </summary>
    /// <returns>True if connection established, false otherwise.</returns>
    bool CheckConnection();
  }
}
