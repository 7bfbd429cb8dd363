using Welletec.Polynom.Tools.Config.Service;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;

namespace Welletec.Polynom.Tools.Config.Factory
{
    /// <summary>
    /// Reads and creates the registry of known services.
    /// </summary>
    public static class ServiceRegistryFactory
    {
        public static string FileName => global::Welletec.Polynom.Common.Environment.PolynomAppServicesFileName;

        public static IServiceRegistry Create() => new ServiceRegistry();

        public static IServiceRegistry EnsureGet()
        {
            try
            {
                return File.Exists(FileName) ? Get(FileName) ?? Create() : Create();
            }
            catch (InvalidOperationException)
            {
                return Create();
            }
        }

        public static IServiceRegistry Get(string path)
            => ServiceRegistryXmlConverter.FromXml(ServiceRegistryXmlRepository.Read(path));
    }
}
