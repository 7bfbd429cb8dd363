/*
 * Extension methods that serialize an IConfiguration to XML, into a byte array, a named file or a
 * caller's stream. ToByte and the stream and file overloads each convert with
 * ConfigurationXmlConverter.ToXml and then save through ConfigurationXmlRepository.Write. The
 * parameterless Write targets Environment.StorageConfigurationFileName.
 */
using System;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Api.Config.Store.Mapping.Xml;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Extensions
{
	public static class ConfigurationExtensions
	{
		public static byte[] ToByte(this IConfiguration configuration)
		{
			using (var stream = new MemoryStream())
			{
				configuration.Write(stream);
				return stream.ToArray();
			}
		}

		public static void Write(this IConfiguration configuration)
		{
			configuration.Write(Environment.StorageConfigurationFileName);
		}

		public static void Write(this IConfiguration configuration, string fileName)
		{
			var directory = Path.GetDirectoryName(fileName);
			// A bare file name with no directory part is rejected here, before any directory is
			// created or anything is written.
			if (string.IsNullOrEmpty(directory))
			{
				throw new ArgumentNullException("StorageConfigurationFileName");
			}
			if (!Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			ConfigurationXmlRepository.Write(ConfigurationXmlConverter.ToXml(configuration), fileName);
		}

		public static void Write(this IConfiguration configuration, Stream stream)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}
			ConfigurationXmlRepository.Write(ConfigurationXmlConverter.ToXml(configuration), stream);
		}
	}
}
