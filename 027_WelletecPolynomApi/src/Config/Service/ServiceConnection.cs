using System.Text;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Config.Service
{
    /// <summary>
    /// Подключение к сервису: адрес и порт сервера приложений. An entry without an address is the
    /// default one and is not valid for connecting.
    /// </summary>
    [Serializable]
    internal class ServiceConnection : IServiceConnection
    {
        public ServiceConnection() : this(LocalId, Environment.DefaultServiceDisplayName, Environment.DefaultServiceDisplayName, "", "", 0)
        {
        }

        public ServiceConnection(Guid id) : this(id, null, null, "", "", 0)
        {
        }

        public ServiceConnection(IServiceConnection connection)
            : this(connection.Id, connection.DisplayName, connection.Name, connection.Address, connection.Port, connection.ConnectionTimeout)
        {
        }

        public ServiceConnection(IServiceConfiguration configuration)
            : this(configuration.Id, configuration.DisplayName, configuration.Name, configuration.Address, configuration.Port, configuration.ConnectionTimeout)
        {
        }

        public ServiceConnection(Guid id, string displayName, string name, string address, string port, int connectionTimeout)
        {
            Id = id;
            DisplayName = displayName;
            Name = name;
            Version = Environment.ConfigVersion.ToString();
            // Without an address the port and timeout are dropped as well.
            IsDefault = string.IsNullOrEmpty(address);
            Address = address ?? string.Empty;
            Port = IsDefault ? string.Empty : port;
            ConnectionTimeout = IsDefault ? 0 : connectionTimeout;
        }

        public static string Localhost => "127.0.0.1";

        public static string DefaultPort => "49001";

        public static Guid LocalId { get; } = FastMd5.CalculateToGuid(Encoding.ASCII.GetBytes(Localhost));

        public Guid Id { get; set; }

        public string Version { get; set; }

        public bool IsDefault { get; private set; }

        public bool IsValid => !string.IsNullOrEmpty(Address) && !string.IsNullOrEmpty(Port);

        public string DisplayName { get; set; }

        public string Name { get; set; }

        public string Address { get; set; }

        public string Port { get; set; }

        public int ConnectionTimeout { get; set; }
    }
}
