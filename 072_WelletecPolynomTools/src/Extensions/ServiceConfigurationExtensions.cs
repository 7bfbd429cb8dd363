/*
 * Serializes a service configuration as XML to the default service file, a named file, a stream or
 * a byte array, and publishes or withdraws it in the service registry. ToPublic and ToPrivate load
 * the registry through ServiceRegistryFactory.EnsureGet. They change the entry with the
 * configuration's Id and write the registry back straight away.
 */
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Config.Factory;
using Welletec.Polynom.Tools.Config.Service.Mapping.Xml;
using System;
using System.IO;

namespace Welletec.Polynom.Tools.Extensions
{
    public static class ServiceConfigurationExtensions
    {
        public static byte[] ToByte(this IServiceConfiguration configuration)
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                configuration.Write(memoryStream);
                return memoryStream.ToArray();
            }
        }

        public static void Write(this IServiceConfiguration configuration)
        {
            configuration.Write(global::Welletec.Polynom.Common.Environment.ServiceConfigurationFileName);
        }

        public static void Write(this IServiceConfiguration configuration, string fileName)
        {
            string? directory = Path.GetDirectoryName(fileName);
            // The path must include a directory, and a bare file name throws.
            if (string.IsNullOrEmpty(directory))
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            if (!Directory.Exists(directory))
            {
                // Missing folders are created before writing.
                Directory.CreateDirectory(directory);
            }

            ServiceConfigurationXmlRepository.Write(configuration.ToXml(), fileName);
        }

        public static void Write(this IServiceConfiguration configuration, Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            ServiceConfigurationXmlRepository.Write(configuration.ToXml(), stream);
        }

        public static void ToPublic(this IServiceConfiguration configuration)
        {
            var configurationRegistry = ServiceRegistryFactory.EnsureGet();
            // Chooses by Id between update and add, so publishing the same configuration again
            // takes the update branch.
            if (configurationRegistry.Contains(configuration.Id))
            {
                configurationRegistry.Update(configuration);
            }
            else
            {
                configurationRegistry.Add(configuration);
            }

            // The whole registry is written after each single change.
            configurationRegistry.Write();
        }

        public static void ToPrivate(this IServiceConfiguration configuration)
        {
            var configurationRegistry = ServiceRegistryFactory.EnsureGet();
            // Removal is by Id only, and the registry is then written.
            configurationRegistry.Remove(configuration.Id);
            configurationRegistry.Write();
        }
    }
}
