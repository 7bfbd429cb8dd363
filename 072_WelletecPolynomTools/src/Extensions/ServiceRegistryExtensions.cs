/*
 * Saves the service registry as XML, to the default app services file or to a given path, creating
 * the folder first when needed.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;
using System;
using System.IO;

namespace Welletec.Polynom.Tools.Extensions
{
    public static class ServiceRegistryExtensions
    {
        public static void Write(this IServiceRegistry configuration)
        {
            configuration.Write(Welletec.Polynom.Common.Environment.PolynomAppServicesFileName);
        }

        public static void Write(this IServiceRegistry configuration, string fileName)
        {
            string? directory = Path.GetDirectoryName(fileName);
            // A bare file name has no directory part and is rejected before anything is written.
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            ServiceRegistryXmlRepository.Write(configuration.ToXml(), fileName);
        }
    }
}
