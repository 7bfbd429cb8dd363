using Welletec.Polynom.Tools.Config.Service;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;
using PE = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Tools.Config.Factory
{
    /// <summary>
    /// Reads and creates the client's connection to a service.
    /// </summary>
    public static class ServiceConnectionFactory
    {
        public static string FileName => PE.ClientConnectionFileName;

        public static IServiceConnection DefaultConnection => new ServiceConnection();

        public static bool Exists() => File.Exists(FileName);

        public static IServiceConnection Create() => new ServiceConnection();

        /// <summary>
        /// In library mode, or without a file, the local connection is returned.
        /// </summary>
        public static IServiceConnection EnsureGet()
        {
            try
            {
                if (PE.PolynomIsLibrary || !Exists())
                    return Create();
                return Get(FileName) ?? Create();
            }
            catch (InvalidOperationException)
            {
                return Create();
            }
        }

        public static IServiceConnection Get(string path)
            => ServiceConnectionXmlConverter.FromXml(ServiceConnectionXmlRepository.Read(path));

        public static IServiceConnection Copy(IServiceConnection connection) => new ServiceConnection(connection);

        public static string Localhost => ServiceConnection.Localhost;

        public static string DefaultPort => ServiceConnection.DefaultPort;
    }
}
