/*
 * Loads the registry of published services from the application services file, which
 * ServiceConfigurationExtensions.ToPublic and ToPrivate change and rewrite. EnsureGet returns an
 * empty ServiceRegistry when the file is absent, reads as null or fails with
 * InvalidOperationException. Any other exception propagates.
 */
using System;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Api.Config.Service.Mapping.Xml;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Factories
{
	public static class ServiceRegistryFactory
	{
		public static string FileName => Environment.PolynomAppServicesFileName;

		public static IServiceRegistry Create()
		{
			return new ServiceRegistry();
		}

		public static IServiceRegistry EnsureGet()
		{
			try
			{
				if (!File.Exists(FileName))
					return Create();
				var configuration = Get(FileName);
				return configuration ?? Create();
			}
			catch (Exception e)
			{
				if (e is InvalidOperationException)
				{
					return Create();
				}
				throw;
			}
		}

		public static IServiceRegistry Get(string path)
		{
			return ServiceRegistryXmlConverter.FromXml(ServiceRegistryXmlRepository.Read(path));
		}
	}
}
