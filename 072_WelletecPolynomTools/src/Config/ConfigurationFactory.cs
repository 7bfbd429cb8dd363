/*
 * Builds and loads the storage configuration, which is a list of named database storages, each
 * with provider, host, port, catalog, schema and credentials. EnsureGet is the usual entry point.
 * It checks for the configuration file and returns the built-in local PostgreSQL setup in library
 * mode. Otherwise it reads the file through ConfigurationConverter and falls back to an empty
 * configuration. Get(byte[]) parses serialized bytes and caches the results under a FastMd5 hash
 * of the content. The name lookups build on EnsureGet, so every call without an explicit
 * configuration reads the file again.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Hashes;
using Welletec.Polynom.Tools.Config.Storage.Migration;
using Welletec.Polynom.Tools.Config.Storage.Mapping.Xml;
using Welletec.Polynom.Tools.Config.Storage.Model;
using Welletec.Polynom.Tools.Resources;
using System;
using System.IO;
using System.Linq;
using System.Xml;

namespace Welletec.Polynom.Tools.Config
{
    public static class ConfigurationFactory
    {
        /// <summary>
        /// Keyed by the FastMd5 hash of the serialized bytes, so two arrays with identical content
        /// map to one key; the cache is constructed with a one-minute span.
        /// </summary>
        private static readonly ObjectCache<Guid, IConfiguration> ConfigurationGuidCache = new(TimeSpan.FromMinutes(1));

        public static string FileName
        {
            get { return global::Welletec.Polynom.Common.Environment.StorageConfigurationFileName; }
        }

        public static bool Exists()
        {
            return File.Exists(FileName);
        }

        /// <summary>
        /// Every fallback in EnsureGet returns this empty configuration, which has no storages.
        /// </summary>
        public static IConfiguration Create()
        {
            return new Storage.Model.Configuration();
        }

        public static IConfiguration Local
        {
            get
            {
                // A new configuration is built on every read, so a caller can change the result
                // without affecting later reads of Local.
                IConfiguration configuration = Create();
                var info = configuration.CreateStorage("LocalBase");
                info.Id = new Guid("DFA03395-794E-46F3-BC28-356415D363A9");
                // ProviderType must be assigned before Port because its setter resets Port to the
                // provider default; assigning 5433 first would be overwritten with 5432.
                info.ProviderType = DbmsTypes.PostgreSql.ToString();
                info.DataSource = "localhost";
                info.Port = 5433;
                info.InitialCatalog = "LocalBase";
                info.SchemaName = "POLYNOM";
                info.AuthorizationInfo = AuthorizationInfo.Create("admin", "<password>");
                // Runs last, so values from LocalStorageSetting win over the built-in ones above.
                ApplyLocalStorageSetting(info);

                return configuration;
            }
        }

        /// <summary>
        /// Points the Local storage elsewhere: a connection string whose Host, Port, Username,
        /// Password and Database replace the built-in values. Read from the POLYNOM_LOCAL_STORAGE
        /// environment variable; unset keeps the built-in values.
        /// </summary>
        public static string LocalStorageSetting { get; set; } = System.Environment.GetEnvironmentVariable("POLYNOM_LOCAL_STORAGE");

        private static void ApplyLocalStorageSetting(IStorageConfiguration info)
        {
            // A null or empty setting leaves the built-in values untouched.
            if (string.IsNullOrEmpty(LocalStorageSetting))
                return;
            // Parses key=value pairs. For example, "Host=db;Port=6000;Database=Main" gives
            // DataSource "db", Port 6000 and InitialCatalog "Main", and keeps the built-in
            // credentials because no Username is given.
            var setting = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = LocalStorageSetting };
            // A missing key yields null, and each ?? below then keeps the current value.
            string Value(string key) => setting.TryGetValue(key, out var value) ? Convert.ToString(value) : null;
            info.DataSource = Value("Host") ?? info.DataSource;
            // A missing or non-numeric Port keeps the current port, which is 5433 for Local.
            if (int.TryParse(Value("Port"), out var port))
                info.Port = port;
            info.InitialCatalog = Value("Database") ?? info.InitialCatalog;
            // Credentials are replaced only when Username is present; a missing Password is passed
            // as null.
            if (Value("Username") != null)
                info.AuthorizationInfo = AuthorizationInfo.Create(Value("Username"), Value("Password"));
        }

        public static IConfiguration EnsureGet()
        {
            // Without a file the result is an empty configuration even in library mode, because
            // the library check comes after this one.
            if (!Exists())
            {
                return Create();
            }

            try
            {
                // In library mode the file is never parsed; the built-in Local configuration is
                // returned instead.
                if (global::Welletec.Polynom.Common.Environment.PolynomIsLibrary)
                {
                    return Local;
                }

                var configuration = Get(FileName);
                if (configuration == null)
                {
                    return Create();
                }

                return configuration;
            }
            catch (Exception ex)
            {
                // Any other InvalidOperationException gives an empty configuration. A file with
                // malformed XML does not land here: Get turns that case into a plain Exception,
                // and this method rethrows it.
                if (ex is InvalidOperationException)
                {
                    return Create();
                }

                throw;
            }
        }

        /// <summary>
        /// Reads a configuration file in the current or the older layout. An
        /// InvalidOperationException wrapping an XmlException becomes an Exception whose message
        /// names the path; other errors pass through unchanged.
        /// </summary>
        public static IConfiguration Get(string path)
        {
            try
            {
                return ConfigurationConverter.Read(path);
            }
            catch (Exception ex)
            {
                if (ex is InvalidOperationException && ex.InnerException is XmlException)
                {
                    throw new Exception(string.Format(ErrorStrings.ConfigurationFileIsBad, path));
                }

                throw;
            }
        }

        public static IConfiguration Get(byte[] configurationData)
        {
            // The content hash is turned into a Guid key, so identical bytes can be served from
            // the cache instead of being parsed again.
            Guid configurationDataHash = FastMd5.CalculateToGuid(configurationData);
            return ConfigurationGuidCache.GetOrCreate(configurationDataHash, () =>
            {
                // Parses the bytes as configuration XML, the same form that
                // ConfigurationExtensions.ToByte produces.
                using (MemoryStream memoryStream = new MemoryStream(configurationData))
                {
                    return ConfigurationXmlConverter.FromXml(ConfigurationXmlRepository.Read(memoryStream));
                }
            });
        }

        public static IStorageConfiguration GetStorageConfiguration(string name)
        {
            // Loads the configuration through EnsureGet on every call, so a missing file or
            // library mode decides where the storage comes from.
            return GetStorageConfiguration(EnsureGet(), name);
        }

        public static IStorageConfiguration GetStorageConfiguration(IConfiguration configuration, string name)
        {
            // Names are matched ignoring case under the invariant culture. Null entries and
            // entries without a name are skipped, and the first match wins.
            var storage = configuration.Storages.FirstOrDefault(cfg => !string.IsNullOrEmpty(cfg?.Name) && cfg.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase));
            if (storage == null)
            {
                // An unknown name is an error, not a null result.
                throw new ArgumentException(string.Format(ErrorStrings.StorageNotFound, name));
            }

            return storage;
        }
        
        public static IConfiguration Copy(IConfiguration configuration)
        {
            // Builds a new configuration whose storages are new StorageConfiguration objects
            // copied field by field. Adding, removing or reordering storages in the copy leaves
            // the source alone.
            return new Storage.Model.Configuration(configuration);
        }
    }
}
