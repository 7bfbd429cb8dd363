/*
 * Settings of a single database storage. Assigning ProviderType also resets Port to that
 * provider's default, so Port must be set after it. SchemaName falls back to the upper-cased
 * project name, and AuthorizationInfo is created empty on first read. The copy constructor, used
 * by Clone and by Configuration, reads through these getters.
 */
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Resources;
using System;
using System.Net;

namespace Welletec.Polynom.Tools.Config.Storage.Model
{
    /// <summary>
    /// Конфигурация хранилища
    /// </summary>
    internal class StorageConfiguration : IStorageConfiguration
    {
        private string? _schemaName;
        private string? _providerType;
        private AuthorizationInfo? _authorizationInfo;

        #region Constructors
        /// <summary>
        /// The defaults are a new Id and PostgreSQL on this machine's host name with port 5432. The
        /// ProviderType setter already picks 5432, and the explicit assignment repeats it.
        /// </summary>
        public StorageConfiguration()
        {
            Id = Guid.NewGuid();
            ProviderType = DbmsTypes.PostgreSql.ToString();
            DataSource = Dns.GetHostName();
            Port = 5432;
        }

        public StorageConfiguration(string name) : this()
        {
            Name = name;
        }

        public StorageConfiguration(IStorageConfiguration cfg)
        {
            // A null source gives only an MsSql provider with port 1433; Id stays Guid.Empty and
            // every other field is unset.
            if (cfg == null)
            {
                ProviderType = DbmsTypes.MsSql.ToString();
                return;
            }

            Id = cfg.Id;
            Name = cfg.Name;
            // Assigned before Port, so the copied Port replaces the default that the setter picks.
            ProviderType = cfg.ProviderType;
            DataSource = cfg.DataSource;
            Port = cfg.Port;
            InitialCatalog = cfg.InitialCatalog;
            AuthorizationInfo = cfg.AuthorizationInfo;
            // Read through the getter, so a defaulted schema name becomes an explicit value in the
            // copy.
            SchemaName = cfg.SchemaName;
        }
        #endregion Constructors

        #region IStorageConfiguration Members

        public Guid Id { get; set; }

        public string? Name { get; set; }

        public string ProviderType
        {
            get { return _providerType!; }
            set
            {
                _providerType = value;
                // Parsing ignores case, and a string that does not parse is treated as MsSql. For
                // example, "postgresql" gives 5432 and "unknown" gives 1433. The raw string is
                // kept in either case.
                DbmsTypes type = Enum.TryParse(_providerType, true, out DbmsTypes parsedValue) ? parsedValue : DbmsTypes.MsSql;
                switch (type)
                {
                    case DbmsTypes.MsSql:
                        Port = 1433;
                        break;
                    case DbmsTypes.PostgreSql:
                        Port = 5432;
                        break;
                    case DbmsTypes.Oracle:
                        Port = 1521;
                        break;
                    // A value that parses but matches none of the three cases throws, after the
                    // new string has already been stored.
                    default:
                        throw new Exception(ErrorStrings.DoNotSupportDatabaseType);
                }
            }
        }

        public string? DataSource { get; set; }

        public int Port { get; set; }

        public string? InitialCatalog { get; set; }

        public string? SchemaName 
        {
            get
            {
                // A null or empty value, including one set on purpose, yields the project name in
                // upper case.
                if (string.IsNullOrEmpty(_schemaName))
                {
                    return Polynom.Common.Environment.ProjectName.ToUpper();
                }

                return _schemaName;
            }
            set
            {
                _schemaName = value;
            }
        }

        public AuthorizationInfo AuthorizationInfo
        {
            get
            {
                // Created with a null user and password on first read, so this getter never
                // returns null.
                return _authorizationInfo ??= AuthorizationInfo.Create(null, null);
            }
            set
            {
                _authorizationInfo = value;
            }
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="IStorageConfiguration"/> с копированием всех свойств данного экземпляра.
        /// </summary>
        /// <returns>Новый <see cref="IStorageConfiguration"/>.</returns>
        public IStorageConfiguration Clone()
        {
            return new StorageConfiguration(this);
        }
        #endregion IStorageConfiguration Members
    }
}
