/*
 * Creates and loads the configuration that describes this service host. A new configuration takes
 * the DNS host name as its display name and an Id derived from a local IP address, so the same
 * address gives the same Id. With no addresses the Id is random. EnsureGet and both Get overloads
 * read XML from the configuration file or from a byte array.
 */
using System;
using System.Linq;
using System.Net;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools;
using Welletec.Polynom.Api.Config.Service;
using Welletec.Polynom.Api.Config.Service.Mapping.Xml;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Factories
{
	public static class ServiceConfigurationFactory
	{
		public static string FileName => Environment.ServiceConfigurationFileName;

		public static bool Exists() => File.Exists(FileName);

		public static IServiceConfiguration Create()
		{
			var serviceConfiguration = new ServiceConfiguration { DisplayName = Dns.GetHostName() };
			var ipaddresses = SystemTools.GetLocalIpAddress();
			ipaddresses.Sort();
			if (ipaddresses.Count > 0)
			{
				var ipaddress = ipaddresses.FirstOrDefault();
				var ourIpaddress = ipaddresses.Where(address =>
				{
					if (address == null) return false;
					var parts = address.Split('.');
					if (parts.Length == 0) return false;
					return parts[0] == "10" || parts[0] == "192";
				}).ToList();

				if (ourIpaddress.Any())
				{
					ipaddress = ourIpaddress.FirstOrDefault();
				}
				// The Id is the MD5 of the chosen address's ASCII text, returned as a Guid.
				serviceConfiguration.Id = FastMd5.CalculateToGuid(System.Text.Encoding.ASCII.GetBytes(ipaddress));
			}
			else
			{
				serviceConfiguration.Id = Guid.NewGuid();
			}
			return serviceConfiguration;
		}

		public static IServiceConfiguration Copy(IServiceConfiguration configuration)
		{
			return new ServiceConfiguration(configuration);
		}
		
		public static IServiceConfiguration EnsureGet()
		{
			try
			{
				if (!Exists()) return Create();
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

		public static IServiceConfiguration Get(string path)
		{
			return ServiceConfigurationXmlConverter.FromXml(ServiceConfigurationXmlRepository.Read(path));
		}

		public static IServiceConfiguration Get(byte[] configurationData)
		{
			using (var stream = new MemoryStream(configurationData))
			{
				return ServiceConfigurationXmlConverter.FromXml(ServiceConfigurationXmlRepository.Read(stream));
			}
		}
	}
}
