using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

namespace Welletec.Data
{
    /// <summary>
    /// Расположение ресурса репозитория.
    /// </summary>
    [TypeConverter (typeof (RepositoryLocationConverter))]
    public sealed class RepositoryLocation : IEquatable<RepositoryLocation>
    {
        /// <summary>
        /// Конструктор расположения репозитория на основе строкового 
        /// представления.
        /// </summary>
        /// <param name="location">Строка определения расположения ресурса.</param>
        public RepositoryLocation(string location)
        {
            // A null or empty string gives an empty provider and empty parameters. The result
            // equals RepositoryLocation.Empty.
            if (string.IsNullOrEmpty(location))
            {
                this.Provider = string.Empty;
                this.Parameters = string.Empty;
                return;
            }

            var match = _UriExpression.Match(location);
            if (match.Success)
            {
                this.Provider = match.Groups[1].Value.ToLower();
                this.Parameters = match.Groups[2].Value;

                if (Provider == "mssql")
                    this.Parameters =  AppendEncryptToParameters(Parameters);

                return;
            }

            // A path to an existing file becomes the "file" provider, with the whole path kept as
            // the parameters.
            if (File.Exists(location))
            {
                Provider = "file";
                Parameters = location;
                return;
            }

            // This handles a connection string with a "Provider=" keyword, matched by its
            // lowercased value. Groups[1] is the whole "Provider=...;" piece. It is removed for
            // SQL Server and Oracle and kept for the other providers.
            match = _ProviderExpression.Match(location);
            if (match.Groups.Count > 2)
            {
                if (_MsSQLProviders.Contains(match.Groups[2].Value.ToLower()))
                {
                    Provider = "mssql";
                    Parameters = location.Replace(match.Groups[1].Value, String.Empty);
                    Parameters =  AppendEncryptToParameters(Parameters);
                    return;
                }
                else if (_OracleProviders.Contains(match.Groups[2].Value.ToLower()))
                {
                    Provider = "oracle";
                    Parameters = location.Replace(match.Groups[1].Value, string.Empty);
                    return;
                }
                else if (_OleDBProviders.Contains(match.Groups[2].Value.ToLower()))
                {
                    Provider = "oledb";
                    Parameters = location;
                    return;
                }
                else if (_PostgresDBProviders.Contains(match.Groups[2].Value.ToLower()))
                {
                    Provider = "pgsql";
                    Parameters = location;
                    return;
                }
                else if (_LinterProviders.Contains(match.Groups[2].Value.ToLower()))
                {
                    Provider = "linter";
                    Parameters = location;
                    return;
                }
                else
                {
                    // An unrecognised OLE DB provider keeps the whole string, with an empty
                    // provider name.
                    Provider = string.Empty;
                    Parameters = location;
                    return;
                }
                    
            }
        }

        /// <summary>
        /// Конструктор расположения репозитория на основе другого расположения.
        /// </summary>
        /// <param name="location">Инициализирующе расположение.</param>
        public RepositoryLocation(RepositoryLocation location)
        {
            if (location == null)
                throw new ArgumentNullException("location");

            this.Provider = location.Provider;
            this.Parameters = location.Parameters;

            // Copying an "mssql" location runs the Encrypt rule again. Because that rule does not
            // add a second entry, the copy has the same parameters.
            if (Provider == "mssql")
                Parameters = AppendEncryptToParameters(Parameters);
        }

        /// <summary>
        /// Конструктор расположения репозитория на основе провайдера и параметров.
        /// </summary>
        /// <param name="provider">Провайдер репозитория, например mssql.</param>
        /// <param name="parameters">Параметры подключения.</param>
        public RepositoryLocation(
            string provider,
            string parameters)
        {
            // Null arguments become empty strings, so Provider and Parameters are never null from
            // this constructor.
            Provider = provider ?? string.Empty;
            Parameters = parameters ?? string.Empty;

            // The comparison is exact and case-sensitive: only lowercase "mssql" gets the Encrypt
            // entry.
            if (Provider == "mssql")
                Parameters = AppendEncryptToParameters(Parameters);
        }


        /// <summary>
        /// Провайдер.
        /// </summary>
        public string Provider
        {
            get;
        }

        /// <summary>
        /// Параметры подключения.
        /// </summary>
        public string Parameters
        {
            get;
        }


        /// <summary>
        /// Определяет, равны ли указанные экземпляры класса 
        /// <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <param name="left">Левый аргумент.</param>
        /// <param name="right">Правый аргумент</param>
        /// <returns>
        /// true, если аргументы равны; в противном случае - false.
        /// </returns>
        public static bool operator == (RepositoryLocation left, RepositoryLocation right)
        {
            // Two nulls are equal, and null is never equal to an instance. Without the null check,
            // left.Equals would throw on a null left side.
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);

            return left.Equals(right);
        }

        /// <summary>
        /// Определяет, не равны ли указанные экземпляры класса 
        /// <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <param name="left">Левый аргумент.</param>
        /// <param name="right">Правый аргумент</param>
        /// <returns>
        /// true, если аргументы не равны; в противном случае — false.
        /// </returns>
        public static bool operator != (RepositoryLocation left, RepositoryLocation right)
        {
            return !(left == right);
        }


        /// <summary>
        /// Преобразует расположение в строковое представление.
        /// </summary>
        /// <returns>Строковое представление расположения.</returns>
        public override string ToString()
        {
            // With no provider, the raw parameters are returned with no "://" prefix, so such a
            // location prints as the string it came from.
            if (string.IsNullOrEmpty(Provider))
                return Parameters;

            return Provider + "://" + Parameters;
        }

        /// <summary>
        /// Определяет, равен ли заданный объект <see cref="Object"/> данному 
        /// экземпляру <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <param name="obj">Объект, сравниваемый с данным экземпляром.</param>
        /// <returns>
        /// true, если заданный объект является экземпляром класса 
        /// <see cref="RepositoryLocation"/> и представляет то же расположение, что 
        /// и данный экземпляр; в противном случае — false.
        /// </returns>
        public override bool Equals(object obj)
        {
            var location = obj as RepositoryLocation;
            if (location == null)
                return false;
            return this.Equals(location);
        }

        /// <summary>
        /// Возвращает код хэша для экземпляра <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <returns>Хэш-компонент данного экземпляра.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same two ordinal string values that Equals compares, so equal
            // locations hash the same.
            return new{Provider, Parameters}.GetHashCode();
        }

        /// <summary>
        /// Определяет, равен ли заданный объект <see cref="RepositoryLocation"/> 
        /// данному экземпляру <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <param name="other">
        /// Объект <see cref="RepositoryLocation"/>, сравниваемый с данным 
        /// экземпляром.
        /// </param>
        /// <returns>
        /// true, если заданный объект имеет то же расположение, что и данный 
        /// экземпляр; в противном случае — false.
        /// </returns>
        public bool Equals(RepositoryLocation other)
        {
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;

            return this.Provider == other.Provider &&
                this.Parameters == other.Parameters;
        }

        /// <summary>
        /// Определяет, равен ли заданный объект <see cref="RepositoryLocation"/> 
        /// данному экземпляру <see cref="RepositoryLocation"/>.
        /// </summary>
        /// <param name="other">
        /// Объект <see cref="RepositoryLocation"/>, сравниваемый с данным 
        /// экземпляром.
        /// </param>
        /// <param name="comparisionType">
        /// Одно из значений перечисления <see cref="StringComparison" />, которое 
        /// определяет способ сравнения данной строки со значением параметра 
        /// <paramref name="other"/>.
        /// </param>
        /// <returns>
        /// true, если заданный объект имеет то же расположение, что и данный 
        /// экземпляр; в противном случае — false.
        /// </returns>
        public bool Equals(RepositoryLocation other, StringComparison comparisionType)
        {
            // Compares both parts with the given StringComparison, for example OrdinalIgnoreCase
            // to treat "MSSQL" and "mssql" as equal.
            if (other == null)
                return false;
            if (object.ReferenceEquals(this, other))
                return true;

            return this.Provider.Equals(other.Provider, comparisionType) &&
                this.Parameters.Equals(other.Parameters, comparisionType);
        }


        /// <summary>
        /// Добавление всем значениям MSSql параметра Encrypt=False.
        /// </summary>
        private string AppendEncryptToParameters(string parameters)
        {
            // Empty entries are dropped, so doubled or trailing ';' disappear. "Encrypt=False" is
            // appended unless an entry already equals it, ignoring case. For example,
            // "Server=a;;Database=b;" becomes "Server=a;Database=b;Encrypt=False". An entry with
            // spaces, such as "Encrypt = False", does not count as present.
            var paramsArray = parameters.Split(';', StringSplitOptions.RemoveEmptyEntries).ToList();

            bool isEncryptFalse = paramsArray.All(item => item.ToLower() != "encrypt=false");
            if (isEncryptFalse)
                paramsArray.Add("Encrypt=False");

            return string.Join(";", paramsArray);
        }


        /// <summary>
        /// Пустое расположение.
        /// </summary>
        public static RepositoryLocation Empty
        {
            get; 
        }
            = new RepositoryLocation (string.Empty);

        
        private static readonly HashSet<string> _MsSQLProviders = new HashSet<string> {
            "msoledbsql", "sqlclni", "sqloledb", "sqlncli10", "sqlncli11", "sqloledb.1"
            };

        private static readonly HashSet<string> _OracleProviders = new HashSet<string> {
            "ora", "msdaora", "oraoledb.oracle", "oraoledb.oracle.1"
            };

        private static readonly HashSet<string> _OleDBProviders = new HashSet<string> {
            "jet"
            };

        private static readonly HashSet<string> _PostgresDBProviders = new HashSet<string> {
            "PostgreSQL OLE DB Provider"
            };

        private static readonly HashSet<string> _LinterProviders = new HashSet<string> {
            "lint"
            };

        /// <summary>
        /// Matches "scheme:", optionally followed by up to two slashes, with the rest captured as
        /// the parameters.
        /// </summary>
        private static readonly Regex _UriExpression
            = new Regex ("^([a-z][a-z0-9+.-]+):/{0,2}(.*)",
                RegexOptions.IgnoreCase 
                | RegexOptions.Compiled 
                | RegexOptions.Singleline);
        /// <summary>
        /// Captures the "Provider=value" piece, with an optional ';', anywhere in a connection
        /// string. Case and spaces around '=' are ignored.
        /// </summary>
        private static readonly Regex _ProviderExpression 
            = new Regex (".*(provider\\s*=\\s*([^;]+);?).*",
                RegexOptions.IgnoreCase 
                | RegexOptions.Compiled 
                | RegexOptions.Singleline);    
    }
}
