/*
 * Writes an IServiceConnection to disk as XML, by default to
 * Environment.ServiceConnectionFileName. The file overload rejects a path with no directory part,
 * creates the directory when it is missing, then converts and saves through the XML converter and
 * repository.
 */
using System;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Api.Config.Service.Mapping.Xml;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Extensions
{
	public static class ServiceConnectionExtensions
	{
        public static void Write(this IServiceConnection configuration)
		{
			configuration.Write(Environment.ServiceConnectionFileName);
		}

		public static void Write(this IServiceConnection configuration, string fileName)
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
			ServiceConnectionXmlRepository.Write(ServiceConnectionXmlConverter.ToXml(configuration), fileName);
		}
	}
}
