/*
 * Loads, creates and looks up the storage configuration. EnsureGet reads the configuration file if
 * it exists. It falls back to a new Configuration when the file is absent, reads as null or fails
 * with InvalidOperationException. Raw byte arrays are parsed once per content hash and cached, and
 * storage lookup by name uses EnsureGet unless a configuration is passed in.
 */
using System;
using System.Linq;
using System.IO;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Api.Config.Store.Migration;
using Welletec.Polynom.Api.Config.Store.Mapping.Xml;
using Welletec.Polynom.Api.Resources;
using Welletec.Polynom.Tools.Config;
using Environment = Welletec.Polynom.Common.Environment;

namespace Welletec.Polynom.Api.Factories
{
	public static class ConfigurationFactory
	{
		public static string FileName => Environment.StorageConfigurationFileName;

		/// <summary>
		/// Keyed by the MD5 of the XML bytes, so identical data yields the same parsed instance
		/// while the one-minute sliding expiration keeps the entry alive.
		/// </summary>
		private static readonly ObjectCache<Guid, IConfiguration> ConfigurationGuidCache = new ObjectCache<Guid, IConfiguration>(TimeSpan.FromMinutes(1), ObjectCacheOptions.SlidingExpiration);


		public static bool Exists() => File.Exists(FileName);
		public static IConfiguration Create() => new Configuration();


		public static IConfiguration EnsureGet()
		{
			if (!Exists())
				return Create();

			try
			{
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

		public static IConfiguration Get(string path)
		{

			try
			{
				return ConfigurationConverter.Read(path);
			}
			catch (Exception e)
			{
				// A wrapped XML parse error becomes a plain Exception naming the path, so
				// EnsureGet's InvalidOperationException fallback does not catch it and a corrupt
				// file is reported instead of being replaced by an empty configuration.
				if (e is InvalidOperationException && e.InnerException is System.Xml.XmlException)
				{
					throw new Exception(string.Format(ErrorStrings.ConfigurationFileIsBad, path));
				}
				throw;
			}

		}

		/// <summary>
		/// Возвращает конфигурацию из массива данных (например, из кэша)
		/// </summary>
		public static IConfiguration Get(byte[] configurationData)
		{
			var md5 = FastMd5.CalculateToGuid(configurationData);
			return ConfigurationGuidCache.GetOrCreate(md5, () =>
			{
				using (var stream = new MemoryStream(configurationData))
				{
					return ConfigurationXmlConverter.FromXml(ConfigurationXmlRepository.Read(stream));
				}
			});
		}



		public static IStorageConfiguration GetStorageConfiguration(string name)
		{
			var configuration = EnsureGet();
			return GetStorageConfiguration(configuration, name);
		}

		public static IStorageConfiguration GetStorageConfiguration(IConfiguration configuration, string name)
		{
			// Null or unnamed entries are skipped. Names match case-insensitively, so "Main" finds
			// "MAIN", and no match throws ArgumentException.
			var storage = configuration.Storages.FirstOrDefault(cfg => !string.IsNullOrEmpty(cfg?.Name) && cfg.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
			if (storage == null)
				throw new ArgumentException(string.Format(ErrorStrings.StorageNotFound, name));
			return storage;
		}

		public static IConfiguration Copy(IConfiguration configuration)
		{
			return new Config.Store.Model.Configuration(configuration);
		}
	}
}
