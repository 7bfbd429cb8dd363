using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Welletec.Data
{
    /// <summary>
    /// Содержит параметры подключения к одному из доступных видов баз данных на сервере.
    /// </summary>
    public class DbConnectionStringBuilder
    {
        /// <summary>
        /// Key names used both when reading and when writing connection strings. Parsing compares
        /// them case-insensitively, so "data source" in input matches DATA_SOURCE.
        /// </summary>
        public const string SERVER = "Server";
        public const string DATABASE = "Database";
        public const string USER_ID = "User ID";
        public const string PASSWORD = "Password";
        public const string PERSIST_SECURITY_INFO = "Persist Security Info";
        public const string INTEGRATED_SECURITY = "Integrated Security";
        public const string DATA_SOURCE = "Data Source";
        public const string INITIAL_CATALOG = "Initial Catalog";

        /// <summary>
        /// Вид провайдера БД
        /// </summary>
        private string _Provider;

        /// <summary>
        /// Создает экземпляр объекта <see cref="DbConnectionStringBuilder"/>.
        /// </summary>
        public DbConnectionStringBuilder()
        {
            // These defaults apply to a builder made directly. Parse for mssql and pgsql resets
            // IntegratedSecurity to false when the input has no Integrated Security key.
            Provider = "mssql";
            DataSource = string.Empty;
            InitialCatalog = string.Empty;
            UserId = string.Empty;
            Password = string.Empty;
            IntegratedSecurity = true;
            // Extra keys are compared case-insensitively, so "Timeout" and "timeout" share one
            // entry.
            Parameters = new(StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Создает экземпляр объекта <see cref="DbConnectionStringBuilder"/>.
        /// </summary>
        /// <param name="other">Экземпляр объекта <see cref="DbConnectionStringBuilder"/> для копирования значения.</param>
        public DbConnectionStringBuilder(DbConnectionStringBuilder other)
        {
            // This makes a copy, so changes to the copy (such as masking the password) do not
            // touch the source. Parameters gets its own dictionary, with the same case-insensitive
            // comparer.
            if (other == null)
            {
                throw new ArgumentNullException("other");
            }
            Provider = other.Provider;
            DataSource = other.DataSource;
            InitialCatalog = other.InitialCatalog;
            UserId = other.UserId;
            Password = other.Password;
            IntegratedSecurity = other.IntegratedSecurity;
            Parameters = new(other.Parameters, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Возвращает или задает вид провайдера БД
        /// </summary>
        public string Provider
        {
            get
            {
                return _Provider;
            }
            set
            {
                // Only these five exact lowercase names are accepted. "MSSQL" or "pg" throws.
                if (value != "mssql" && value != "oracle" && value != "oledb" && value != "pgsql" && value != "linter")
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _Provider = value;
            }
        }

        /// <summary>
        /// Определяет имя сервера, к которому производится подключение.
        /// Для Microsoft SQL Server и Oracle &mdash; адрес сервера.
        /// Для PostgreSQL используется параметр Server.
        /// </summary>
        public string DataSource
        {
            get;
            set;
        }

        /// <summary>
        /// Определяет имя базы данных на сервере, к которой необходимо осуществить подключение.
        /// </summary>
        public string InitialCatalog
        {
            get;
            set;
        }

        /// <summary>
        /// Определяет учетную запись для подключения к серверу.
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// Определяет пароль учетной записи для подключения к серверу.
        /// </summary>
        public string Password
        {
            get;
            set;
        }

        /// <summary>
        /// Определяет использовать ли при подключении параметры аутентификации текущего пользователя.
        /// Для SQL Server &mdash; Integrated Security=SSPI; для PostgreSQL &mdash; Integrated Security=true.
        /// </summary>
        public bool IntegratedSecurity
        {
            get;
            set;
        }

        /// <summary>
        /// Дополнительные параметры строки подключения.
        /// </summary>
        public Dictionary<string, string> Parameters { get; }

        /// <summary>
        /// Преобразует строку подключения в значения свойств <see cref="DbConnectionStringBuilder"/>.
        /// </summary>
        /// <param name="connectionString">Разбираемая строка подключения.</param>
        /// <returns>Экземпляр объекта <see cref="DbConnectionStringBuilder"/> с устновленными параметрами подключения.</returns>
        public static DbConnectionStringBuilder Parse(string connectionString)
        {
            // Splitting the provider from the parameter text is left to RepositoryLocation. Any
            // exception it throws reaches the caller unchanged.
            return Parse(new RepositoryLocation(connectionString));
        }

        /// <summary>
        /// Создает экземпляр объекта <see cref="DbConnectionStringBuilder"/> на основе переданного местоположения репозитория.
        /// </summary>
        /// <param name="location">Местоположение репозитория, содержащее строку подключения.</param>
        /// <returns>Экземпляр объекта <see cref="DbConnectionStringBuilder"/> с устновленными параметрами подключения.</returns>
        public static DbConnectionStringBuilder Parse(RepositoryLocation location)
        {
            if (location == null)
            {
                throw new ArgumentNullException("location");
            }
            // The field is set directly, so the setter's check is skipped here. An unknown
            // provider is instead rejected by the default branch of the switch below.
            DbConnectionStringBuilder builder = new()
            {
                _Provider = location.Provider
            };
            switch (builder.Provider)
            {
                case "mssql":
                    builder.ParseSqlServerParameters(location.Parameters);
                    break;
                case "oracle":
                    builder.ParseOracleParameters(location.Parameters);
                    break;
                case "oledb":
                    builder.ParseOleDbParameters(location.Parameters);
                    break;
                case "pgsql":
                    builder.ParsePostgresParameters(location.Parameters);
                    break;
                case "linter":
                    builder.ParseLinterParameters(location.Parameters);
                    break;
                default:
                    // This branch throws for any provider outside the five handled. A builder with
                    // an unknown provider is therefore never returned.
                    throw new ArgumentOutOfRangeException(Resources.UnknownConnectionStringFormat);
            }
            return builder;
        }

        /// <summary>
        /// Преобразует строку подключения в значения свойств <see cref="DbConnectionStringBuilder"/>.
        /// </summary>
        /// <param name="connectionString">Разбираемая строка подключения.</param>
        /// <param name="result">Экземпляр объекта <see cref="DbConnectionStringBuilder"/> с устновленными параметрами подключения.</param>
        /// <returns><value>true</value>, если разбор прошел успешно; иначе <value>false</value>.</returns>
        /// <remarks>Исключения не генерируются.</remarks>
        public static bool TryParse(string connectionString, out DbConnectionStringBuilder? result)
        {
            // Every exception is swallowed, including a null argument. Any failure gives false and
            // a null result.
            try
            {
                result = Parse(connectionString);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Создает экземпляр объекта <see cref="DbConnectionStringBuilder"/> на основе переданного местоположения репозитория.
        /// </summary>
        /// <param name="location">Местоположение репозитория.</param>
        /// <param name="result">Экземпляр объекта <see cref="DbConnectionStringBuilder"/> с устновленными параметрами подключения.</param>
        /// <returns><value>true</value>, если разбор прошел успешно; иначе <value>false</value>.</returns>
        /// <remarks>Исключения не генерируются.</remarks>
        public static bool TryParse(RepositoryLocation location, out DbConnectionStringBuilder? result)
        {
            try
            {
                result = Parse(location);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }

        /// <summary>
        /// Преобразует значение объекта <see cref="DbConnectionStringBuilder"/> в его эквивалентное строковое представление.
        /// </summary>
        /// <returns>Строковое представление значения объекта <see cref="DbConnectionStringBuilder"/></returns>
        public override string ToString()
        {
            return ToString(string.Empty);
        }

        /// <summary>
        /// Преобразует значение объекта <see cref="DbConnectionStringBuilder"/> в его эквивалентное строковое представление, используя заданный формат.
        /// </summary>
        /// <param name="format">Спецификация формата.</param>
        /// <remarks>
        /// Если format равен <see cref="string.Empty"/>, возвращаемое значение эквивалентно <see cref="ToString()"/>.<br/>
        /// format = "MP" &mdash; сокрытие пароля.
        /// </remarks>
        /// <returns>Строковое представление значения объекта <see cref="DbConnectionStringBuilder"/></returns>
        public string ToString(string format)
        {
            // The format must be exactly "MP", matching case. Any other string, not only the empty
            // string, gives the plain connection string.
            if (format == "MP") //Скрытие пароля
            {
                DbConnectionStringBuilder temp = new(this);
                // An empty password stays empty, so it is left out of the output as before and no
                // "***" appears where no password was set.
                if (!string.IsNullOrEmpty(temp.Password))
                {
                    temp.Password = "***";
                }
                return temp.ToString();
            }
            // The provider is written back with the parameters, so a parsed string and its
            // ToString form describe the same connection.
            return ToRepositoryLocation().ToString();
        }

        /// <summary>
        /// Представляет значение объекта <see cref="DbConnectionStringBuilder"/> в местоположении репозитория.
        /// </summary>
        /// <returns>Объект <see cref="RepositoryLocation"/>, отражающий значения местоположения репозитория, задаваемые <see cref="DbConnectionStringBuilder"/>.</returns>
        public RepositoryLocation ToRepositoryLocation()
        {
            return new RepositoryLocation(Provider, FormatParameters());
        }

        /// <summary>
        /// Разделяет строку параметров подключения к базе данных на отдельные свойства. Пары свойства-значения разделяются символом ';'. Символ '=' применяется как разделитель в паре Имя=Значение.
        /// Для повторяющихся тегов сохраняется первое значение (сравнение без учета регистра). Ключи добавляются в словарь без учета регистра, сохраняется исходная форма ключа.
        /// </summary>
        /// <param name="parameters">Строка параметров подключения.</param>
        /// <returns>Словарь параметров подключения.</returns>
        private static Dictionary<string, string> SplitParameters(string parameters)
        {
            Dictionary<string, string> parts = new(StringComparer.OrdinalIgnoreCase);
            // Empty pieces from ";;" or a trailing ';' are dropped. Values cannot contain ';',
            // because no quoting is handled.
            string[] array = parameters.Split(new char[1]
            {
            ';'
            }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < array.Length; i++)
            {
                // Only the first '=' splits the pair, so in "Password=a=b" the value is "a=b".
                int index = array[i].IndexOf('=');
                // The '=' must be at index 2 or later. A piece with no '=', or one whose '=' sits
                // at index 0 or 1, is skipped silently.
                if (index > 1)
                {
                    string parameter = array[i][..index].Trim();
                    // On a duplicate key the first occurrence wins and later values are ignored.
                    // Keys are trimmed first, so " Server" and "Server" count as duplicates.
                    if (!parts.ContainsKey(parameter))
                    {
                        string value = array[i][(index + 1)..].Trim();
                        parts.Add(parameter, value);
                    }
                }
            }
            return parts;
        }

        /// <summary>
        /// Представляет строку параметров подключения к разным видам БД в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatParameters()
        {
            // An unknown provider gives an empty parameter string rather than an exception. The
            // setter and Parse stop such a value from getting this far.
            return Provider switch
            {
                "mssql" => FormatSqlServerParameters(),
                "oracle" => FormatOracleParameters(),
                "oledb" => FormatOleDbParameters(),
                "pgsql" => FormatPostgresParameters(),
                "linter" => FormatLinterParameters(),
                _ => string.Empty
            };
        }

        /// <summary>
        /// Представляет строку параметров подключения к linter в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatLinterParameters()
        {
            // The work is done on a copy, so formatting never changes Parameters.
            Dictionary<string, string> parameters = new(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> item in Parameters)
            {
                parameters.Add(item.Key, item.Value);
            }
            // The managed keys are removed from the copy first and then added from the properties.
            // This way an extra parameter can never override them, and Add cannot throw on a key
            // already present.
            parameters.Remove(DATA_SOURCE);
            parameters.Remove(USER_ID);
            parameters.Remove(PASSWORD);
            parameters.Remove(PERSIST_SECURITY_INFO);
            parameters.Add(DATA_SOURCE, DataSource);
            parameters.Add(USER_ID, UserId);
            parameters.Add(PASSWORD, Password);
            // Persist Security Info is always written as True for this provider.
            // IntegratedSecurity and InitialCatalog are not written at all.
            parameters.Add(PERSIST_SECURITY_INFO, "True");
            StringBuilder result = new();
            // Entries with empty values are omitted. For example, an empty Password produces no
            // "Password=" pair, and an empty extra parameter is dropped too.
            foreach (KeyValuePair<string, string> locationPart in parameters.Where((KeyValuePair<string, string> locationPart) => !string.IsNullOrEmpty(locationPart.Value)))
            {
                result.AppendFormat("{0}={1};", locationPart.Key, locationPart.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Представляет строку параметров подключения к PostgreSQL в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatPostgresParameters()
        {
            // PostgreSQL output uses the Server and Database keys instead of Data Source and
            // Initial Catalog. The parser for this provider reads only these two keys.
            Dictionary<string, string> parameters = new(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> item in Parameters)
            {
                parameters.Add(item.Key, item.Value);
            }
            parameters.Remove(SERVER);
            parameters.Remove(DATABASE);
            parameters.Remove(USER_ID);
            parameters.Remove(PASSWORD);
            parameters.Remove(PERSIST_SECURITY_INFO);
            parameters.Remove(INTEGRATED_SECURITY);
            parameters.Add(SERVER, DataSource);
            parameters.Add(DATABASE, InitialCatalog);
            // With integrated security on, the user and password are not written even if they are
            // set. The output then carries "Integrated Security=true" and "Persist Security
            // Info=False".
            if (IntegratedSecurity)
            {
                parameters.Add(INTEGRATED_SECURITY, "true");
                parameters.Add(PERSIST_SECURITY_INFO, "False");
            }
            else
            {
                parameters.Add(USER_ID, UserId);
                parameters.Add(PASSWORD, Password);
                parameters.Add(PERSIST_SECURITY_INFO, "True");
            }
            StringBuilder result = new();
            foreach (KeyValuePair<string, string> locationPart in parameters.Where((KeyValuePair<string, string> locationPart) => !string.IsNullOrEmpty(locationPart.Value)))
            {
                result.AppendFormat("{0}={1};", locationPart.Key, locationPart.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Представляет строку параметров подключения к OLE DB в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatOleDbParameters()
        {
            // For OLE DB the whole parameter string is kept verbatim under this key. The typed
            // properties are not used on output.
            if (Parameters.ContainsKey("ConnectionStringText"))
            {
                return Parameters["ConnectionStringText"];
            }
            return string.Empty;
        }

        /// <summary>
        /// Представляет строку параметров подключения к Oracle в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatOracleParameters()
        {
            Dictionary<string, string> parameters = new(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> item in Parameters)
            {
                parameters.Add(item.Key, item.Value);
            }
            // The managed keys are removed before they are re-added from properties, so Add cannot
            // throw and stale extras cannot take their place.
            parameters.Remove(DATA_SOURCE);
            parameters.Remove(USER_ID);
            parameters.Remove(PASSWORD);
            parameters.Remove(PERSIST_SECURITY_INFO);
            parameters.Add(DATA_SOURCE, DataSource);
            parameters.Add(USER_ID, UserId);
            parameters.Add(PASSWORD, Password);
            // Oracle output never writes Integrated Security. The credentials are always taken
            // from UserId and Password.
            parameters.Add(PERSIST_SECURITY_INFO, "True");
            StringBuilder result = new();
            foreach (KeyValuePair<string, string> locationPart in parameters.Where((KeyValuePair<string, string> locationPart) => !string.IsNullOrEmpty(locationPart.Value)))
            {
                result.AppendFormat("{0}={1};", locationPart.Key, locationPart.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Представляет строку параметров подключения к Microsoft SQL Server в соответствии со значениями параметров подключения.
        /// </summary>
        /// <returns>Строка параметров подключения без указания провайдера.</returns>
        private string FormatSqlServerParameters()
        {
            Dictionary<string, string> parameters = new(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> item in Parameters)
            {
                parameters.Add(item.Key, item.Value);
            }
            // Both naming forms come from the properties only. When parsing, a Server or Database
            // key is folded into DataSource or InitialCatalog and removed, so it does not reappear
            // in Parameters.
            parameters.Remove(DATA_SOURCE);
            parameters.Remove(INITIAL_CATALOG);
            parameters.Remove(USER_ID);
            parameters.Remove(PASSWORD);
            parameters.Remove(PERSIST_SECURITY_INFO);
            parameters.Remove(INTEGRATED_SECURITY);
            parameters.Add(DATA_SOURCE, DataSource);
            parameters.Add(INITIAL_CATALOG, InitialCatalog);
            // For example, with IntegratedSecurity on, DataSource "srv" and InitialCatalog "db",
            // the output contains Data Source=srv, Initial Catalog=db, Integrated Security=SSPI
            // and Persist Security Info=False. UserId and Password are left out.
            if (IntegratedSecurity)
            {
                parameters.Add(INTEGRATED_SECURITY, "SSPI");
                parameters.Add(PERSIST_SECURITY_INFO, "False");
            }
            else
            {
                parameters.Add(USER_ID, UserId);
                parameters.Add(PASSWORD, Password);
                parameters.Add(PERSIST_SECURITY_INFO, "True");
            }
            StringBuilder result = new();
            foreach (KeyValuePair<string, string> locationPart in parameters.Where((KeyValuePair<string, string> locationPart) => !string.IsNullOrEmpty(locationPart.Value)))
            {
                result.AppendFormat("{0}={1};", locationPart.Key, locationPart.Value);
            }
            return result.ToString();
        }

        /// <summary>
        /// Осуществляет разбор параметров подключения к Linter для установки значений свойств объекта <see cref="DbConnectionStringBuilder"/>
        /// </summary>
        /// <param name="parameters">Строка параметров подключения для разбора</param>
        private void ParseLinterParameters(string parameters)
        {
            // Each recognised key is removed once it has been read, so that only the remaining
            // keys go into Parameters.
            Dictionary<string, string> parts = SplitParameters(parameters);
            if (parts.ContainsKey(USER_ID))
            {
                UserId = parts[USER_ID];
                parts.Remove(USER_ID);
            }
            if (parts.ContainsKey(PASSWORD))
            {
                Password = parts[PASSWORD];
                parts.Remove(PASSWORD);
            }
            // Data Source takes precedence. Server is read only when Data Source is absent. If
            // both are present, Server stays in Parameters as an extra key.
            if (parts.ContainsKey(DATA_SOURCE))
            {
                DataSource = parts[DATA_SOURCE];
                parts.Remove(DATA_SOURCE);
            }
            else if (parts.ContainsKey(SERVER))
            {
                DataSource = parts[SERVER];
                parts.Remove(SERVER);
            }
            if (parts.ContainsKey(INITIAL_CATALOG))
            {
                InitialCatalog = parts[INITIAL_CATALOG];
                parts.Remove(INITIAL_CATALOG);
            }
            else if (parts.ContainsKey(DATABASE))
            {
                InitialCatalog = parts[DATABASE];
                parts.Remove(DATABASE);
            }
            // Persist Security Info is dropped because formatting always regenerates it. Without
            // this, it would be kept as an extra key as well.
            parts.Remove(PERSIST_SECURITY_INFO);
            // Extra keys overwrite any existing entries with the same case-insensitive name, so
            // Parse on a fresh builder just copies them.
            foreach (KeyValuePair<string, string> part in parts)
            {
                if (Parameters.ContainsKey(part.Key))
                {
                    Parameters[part.Key] = part.Value;
                }
                else
                {
                    Parameters.Add(part.Key, part.Value);
                }
            }
        }

        /// <summary>
        /// Осуществляет разбор параметров подключения к посгрес для установки значений свойств объекта <see cref="DbConnectionStringBuilder"/>
        /// </summary>
        /// <param name="parameters">Строка параметров подключения для разбора</param>
        private void ParsePostgresParameters(string parameters)
        {
            Dictionary<string, string> parts = SplitParameters(parameters);
            if (parts.ContainsKey(USER_ID))
            {
                UserId = parts[USER_ID];
                parts.Remove(USER_ID);
            }
            if (parts.ContainsKey(PASSWORD))
            {
                Password = parts[PASSWORD];
                parts.Remove(PASSWORD);
            }
            // Only "true", in any letter case, turns integrated security on. "SSPI" or "yes" turn
            // it off.
            if (parts.ContainsKey(INTEGRATED_SECURITY))
            {
                IntegratedSecurity = parts[INTEGRATED_SECURITY]?.ToLower() == "true";
                parts.Remove(INTEGRATED_SECURITY);
            }
            else
            {
                // The constructor default is true, so without this line a string with no
                // Integrated Security key would be read as integrated.
                IntegratedSecurity = false;
            }
            // Only Server and Database are recognised here. Data Source or Initial Catalog in the
            // input end up in Parameters as extra keys.
            if (parts.ContainsKey(SERVER))
            {
                DataSource = parts[SERVER];
                parts.Remove(SERVER);
            }
            if (parts.ContainsKey(DATABASE))
            {
                InitialCatalog = parts[DATABASE];
                parts.Remove(DATABASE);
            }
            parts.Remove(PERSIST_SECURITY_INFO);
            foreach (KeyValuePair<string, string> part in parts)
            {
                if (Parameters.ContainsKey(part.Key))
                {
                    Parameters[part.Key] = part.Value;
                }
                else
                {
                    Parameters.Add(part.Key, part.Value);
                }
            }
        }

        /// <summary>
        /// Осуществляет разбор параметров подключения к OLE DB для установки значений свойств объекта <see cref="DbConnectionStringBuilder"/>
        /// </summary>
        /// <param name="parameters">Строка параметров подключения для разбора</param>
        private void ParseOleDbParameters(string parameters)
        {
            // The text is stored unparsed. This runs only on a fresh builder from Parse, so the
            // key is not yet present and Add does not throw.
            Parameters.Add("ConnectionStringText", parameters);
        }

        /// <summary>
        /// Осуществляет разбор параметров подключения к Oracle для установки значений свойств объекта <see cref="DbConnectionStringBuilder"/>
        /// </summary>
        /// <param name="parameters">Строка параметров подключения для разбора</param>
        private void ParseOracleParameters(string parameters)
        {
            // Oracle ignores Integrated Security on input. A key with that name passes through
            // into Parameters.
            Dictionary<string, string> parts = SplitParameters(parameters);
            if (parts.ContainsKey(USER_ID))
            {
                UserId = parts[USER_ID];
                parts.Remove(USER_ID);
            }
            if (parts.ContainsKey(PASSWORD))
            {
                Password = parts[PASSWORD];
                parts.Remove(PASSWORD);
            }
            if (parts.ContainsKey(DATA_SOURCE))
            {
                DataSource = parts[DATA_SOURCE];
                parts.Remove(DATA_SOURCE);
            }
            else if (parts.ContainsKey(SERVER))
            {
                DataSource = parts[SERVER];
                parts.Remove(SERVER);
            }
            if (parts.ContainsKey(INITIAL_CATALOG))
            {
                InitialCatalog = parts[INITIAL_CATALOG];
                parts.Remove(INITIAL_CATALOG);
            }
            else if (parts.ContainsKey(DATABASE))
            {
                InitialCatalog = parts[DATABASE];
                parts.Remove(DATABASE);
            }
            parts.Remove(PERSIST_SECURITY_INFO);
            foreach (KeyValuePair<string, string> part in parts)
            {
                if (Parameters.ContainsKey(part.Key))
                {
                    Parameters[part.Key] = part.Value;
                }
                else
                {
                    Parameters.Add(part.Key, part.Value);
                }
            }
        }

        /// <summary>
        /// Осуществляет разбор параметров подключения к Microsoft SQL Server для установки значений свойств объекта <see cref="DbConnectionStringBuilder"/>
        /// </summary>
        /// <param name="parameters">Строка параметров подключения для разбора</param>
        private void ParseSqlServerParameters(string parameters)
        {
            Dictionary<string, string> parts = SplitParameters(parameters);
            if (parts.ContainsKey(USER_ID))
            {
                UserId = parts[USER_ID];
                parts.Remove(USER_ID);
            }
            if (parts.ContainsKey(PASSWORD))
            {
                Password = parts[PASSWORD];
                parts.Remove(PASSWORD);
            }
            if (parts.ContainsKey(INTEGRATED_SECURITY))
            {
                // The check accepts "true" in any letter case, or the exact string "SSPI". Any
                // other value, such as "false", turns integrated security off.
                IntegratedSecurity = parts[INTEGRATED_SECURITY]?.ToLower() == "true" || parts[INTEGRATED_SECURITY] == "SSPI";
                parts.Remove(INTEGRATED_SECURITY);
            }
            else
            {
                // Without an explicit key, SQL authentication with UserId and Password is assumed,
                // overriding the constructor default of true.
                IntegratedSecurity = false;
            }
            // Data Source wins over Server, and Initial Catalog wins over Database. The losing
            // alias remains in Parameters.
            if (parts.ContainsKey(DATA_SOURCE))
            {
                DataSource = parts[DATA_SOURCE];
                parts.Remove(DATA_SOURCE);
            }
            else if (parts.ContainsKey(SERVER))
            {
                DataSource = parts[SERVER];
                parts.Remove(SERVER);
            }
            if (parts.ContainsKey(INITIAL_CATALOG))
            {
                InitialCatalog = parts[INITIAL_CATALOG];
                parts.Remove(INITIAL_CATALOG);
            }
            else if (parts.ContainsKey(DATABASE))
            {
                InitialCatalog = parts[DATABASE];
                parts.Remove(DATABASE);
            }
            parts.Remove(PERSIST_SECURITY_INFO);
            foreach (KeyValuePair<string, string> part in parts)
            {
                if (Parameters.ContainsKey(part.Key))
                {
                    Parameters[part.Key] = part.Value;
                }
                else
                {
                    Parameters.Add(part.Key, part.Value);
                }
            }
        }
    }
}
