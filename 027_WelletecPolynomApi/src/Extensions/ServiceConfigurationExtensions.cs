/*
 * Serializes an IServiceConfiguration to XML bytes, a file or a stream, and publishes or withdraws
 * it in the shared service registry. ToByte and the parameterless Write end in the stream or file
 * overload, which convert to XML and pass it to the repository. ToPublic and ToPrivate each load
 * the registry, or an empty one, change the entry keyed by the configuration's Id, and write the
 * whole registry back.
 */
using System;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Api.Config.Service.Mapping.Xml;
using Welletec.Polynom.Api.Factories;
using Welletec.Polynom.Tools.Config;
using Welletec.Polynom.Tools.Extensions;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Extensions
{
	public static class ServiceConfigurationExtensions
	{
		public static byte[] ToByte(this IServiceConfiguration configuration)
		{
			using (var stream = new MemoryStream())
			{
				configuration.Write(stream);
				return stream.ToArray();
			}
		}

		public static void Write(this IServiceConfiguration configuration)
		{
			configuration.Write(Environment.ServiceConfigurationFileName);
		}

		public static void Write(this IServiceConfiguration configuration, string fileName)
		{
			var directory = Path.GetDirectoryName(fileName);
			if (string.IsNullOrEmpty(directory))
			{
				throw new ArgumentNullException(nameof(fileName));
			}
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			ServiceConfigurationXmlRepository.Write(ServiceConfigurationXmlConverter.ToXml(configuration), fileName);
		}

		public static void Write(this IServiceConfiguration configuration, Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException("stream");
			}
			ServiceConfigurationXmlRepository.Write(ServiceConfigurationXmlConverter.ToXml(configuration), stream);
		}


		public static void ToPublic(this IServiceConfiguration configuration)
		{
			var serviceRegistry = ServiceRegistryFactory.EnsureGet();

			// Contains is checked first, so a configuration already registered under the same Id
			// is replaced instead of being added a second time.
			if (serviceRegistry.Contains(configuration.Id))
				serviceRegistry.Update(configuration);
			else
				serviceRegistry.Add(configuration);
			serviceRegistry.Write();
		}

		public static void ToPrivate(this IServiceConfiguration configuration)
		{
			var serviceRegistry = ServiceRegistryFactory.EnsureGet();
			serviceRegistry.Remove(configuration.Id);
			serviceRegistry.Write();
		}
	}
}
