/*
 * Supplies the service connection settings, loading them from the connection file when possible.
 * EnsureGet returns a default ServiceConnection when Polynom runs as a library, when the file is
 * missing, when it reads as null, or when reading throws InvalidOperationException. Other
 * exceptions propagate. Localhost and DefaultPort expose the ServiceConnection values.
 */
using System;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Api.Config.Service.Mapping.Xml;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Factories
{
	public static class ServiceConnectionFactory
	{
		public static string FileName => Environment.ServiceConnectionFileName;

		/// <summary>
		/// Each access builds a new instance, so a caller can change it without affecting other
		/// callers.
		/// </summary>
		public static IServiceConnection DefaultConnection => new ServiceConnection();

		public static bool Exists() => File.Exists(FileName);
		public static IServiceConnection Create() => new ServiceConnection();



		public static IServiceConnection EnsureGet()
		{
			try
			{
				if (Environment.PolynomIsLibrary || !File.Exists(FileName))
				{
					return Create();
				}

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

		public static IServiceConnection Get(string path)
		{
			return ServiceConnectionXmlConverter.FromXml(ServiceConnectionXmlRepository.Read(path));
		}

		public static IServiceConnection Copy(IServiceConnection configuration)
		{
			return new ServiceConnection(configuration);
		}

		/// <summary>
		/// Хост для локалхоста
		/// </summary>
		public static string Localhost { get; } = ServiceConnection.Localhost;

		/// <summary>
		/// Порт по умолчанию
		/// </summary>
		public static string DefaultPort { get; } = ServiceConnection.DefaultPort;
	}
}
