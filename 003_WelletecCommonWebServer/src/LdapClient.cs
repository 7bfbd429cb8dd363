/*
 * Reads user accounts from a domain controller by running the OpenLDAP ldapsearch tool through
 * bash. Connect validates the configuration, detects the Linux distribution from hostnamectl
 * output, checks that a recent enough client package is installed and makes a trial bind. Connect
 * must succeed before GetUsers, which otherwise throws. GetUsers runs a paged search, splits the
 * LDIF output into one block per entry, turns each block into an attribute dictionary and maps it
 * onto a UserDto using the configured attribute list. The password never appears in the command
 * text: it travels in the pasw environment variable and ldapsearch reads it through a process
 * substitution.
 */
using System.Diagnostics;
using System.Runtime.Versioning;
using System.Security;
using System.Text;
using System.Text.RegularExpressions;
using Welletec.Common.Web.DataModels.Synchronization;
using AttributeValueDto = Welletec.Common.Web.DataModels.AttributeValueDto;
using Welletec.Common.Web.Server.Configuration;
using Welletec.Common.Web.Server.Cryptography;
using Microsoft.AspNetCore.Mvc.ModelBinding;

namespace Welletec.Common.Web.Server;

/// <summary>
/// The only state is the configuration and the connected and disposed flags; no process or socket
/// stays open between calls, because every operation starts a fresh bash process.
/// </summary>
[SupportedOSPlatform("linux")]
internal class LdapClient(LdapConfig config) : IDisposable
{
    #region Public methods

    public void Connect()
    {
        // A second call after success does not validate or bind again, so configuration changes
        // made after connecting are not rechecked here.
        if (_IsConnected)
        {
            return;
        }

        // All field errors are collected before anything runs, so one exception reports every bad
        // setting at once.
        ModelStateDictionary verificationResult = ValidateConfiguration(_Configuration);
        if (!verificationResult.IsValid)
        {
            StringBuilder message = new();
            message.AppendLine(Resources.DomainControllerConnectionSettingsAreIncorrect);
            foreach (var item in verificationResult.ToDictionary())
            {
                message.AppendLine(item.Key);
                Array.ForEach(item.Value, (error) =>
                {
                    message.AppendLine($"  {error}");
                });
            }

            // Each field key is followed by its errors indented by two spaces, and CRLF is turned
            // into LF so the text has Linux line endings.
            throw new InvalidOperationException(message.ToString().Replace("\r\n", "\n"));
        }

        var commandResult = RunBashCommand("hostnamectl");
        var osName = commandResult.Result;
        // Checks run in this order and the first match wins, so output that contains both ASTRA
        // and RED goes to the Astra check.
        if (osName.ToUpper().Contains("ASTRA"))
        {
            ValidateAstraRequirements();
        }
        else if (osName.ToUpper().Contains("RED"))
        {
            ValidateRedRequirements();
        }
        else if (osName.ToUpper().Contains("ALT"))
        {
            ValidateAltRequirements();
        }
        else
        {
            throw new InvalidOperationException(Resources.OperationSystemTypeIsNotDefinedOrIsNotSupported);
        }

        // Подключаемся
        var cmd = GetConnectionString();
        // This bind uses the connection options alone, with no search base or filter, just to test
        // the credentials.
        commandResult = RunBashCommand(cmd, _Configuration.Password);
        var response = commandResult.Error;
        // Any stderr text fails the connection, except text containing NO SUCH OBJECT, which is
        // not treated as a failed connection.
        if (!string.IsNullOrEmpty(response) && !response.ToUpper().Contains("NO SUCH OBJECT"))
        {
            throw new InvalidOperationException(Resources.InvalidConnectionCredentials);
        }

        _IsConnected = true;
    }

    public List<UserDto> GetUsers()
    {
        if (!_IsConnected)
        {
            throw new InvalidOperationException(Resources.ConnectionWithDomainControllerIsNotEstablished);
        }

        // The key is always present, because ValidateConfiguration in Connect rejects a domain
        // type that is not in the table.
        var searchFilter = _SearchFilters[_Configuration.DomainType.ToUpper()];

        List<UserDto> result = [];

        // Пробуем выполнить поиск
        var cmd = GetConnectionString();
        StringBuilder sb = new();
        // Builds the search base from the domain name: "corp.example.com" gives
        // ",DC=corp,DC=example,DC=com", and the leading comma is then cut off.
        var domainNameParts = _Configuration.DomainName.Split('.');
        foreach (var part in domainNameParts)
        {
            sb.Append($",DC={part}");
        }

        var searchBase = sb.ToString();
        if (searchBase.Length > 0)
        {
            searchBase = searchBase.Substring(1);
        }

        // Each attribute name is shell-quoted and the names are joined with spaces; Aggregate
        // without a seed throws InvalidOperationException when UsersAttributes is empty.
        var searchAttributes = _Configuration.UsersAttributes.Select(item => ToSingleQuotedString(item.Name ?? string.Empty)).Aggregate((acc, item) => acc + " " + item);
        // The flags turn off line wrapping, page the results 1000 entries at a time without
        // prompting, and remove the client size limit so large directories come back whole.
        cmd += $" -o ldif-wrap=no -E pr=1000/noprompt -z 0 -b {ToSingleQuotedString(searchBase)} '{searchFilter}' {searchAttributes}";
        var commandResult = RunBashCommand(cmd, _Configuration.Password);
        if (!string.IsNullOrEmpty(commandResult.Error) && !commandResult.Error.ToUpper().Contains("NO SUCH OBJECT"))
        {
            throw new InvalidOperationException(commandResult.Error);
        }

        // Each block is the list of lines of one LDIF entry.
        var lines = SplitSearchResults(commandResult.Result);
        foreach (var line in lines)
        {
            var parameters = BlockToParameters(line);
            var user = CreateUser(parameters);
            user.IsExternal = true;
            // External users get a random password hash, since they sign in against the directory.
            user.Password = PasswordHashGenerator.CreateRandom();
            // Entries whose login attribute was missing or reduced to empty are dropped.
            if (!string.IsNullOrEmpty(user.Login))
            {
                result.Add(user);
            }
        }

        return result;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion

    #region Non-public methods

    ~LdapClient()
    {
        Dispose(false);
    }

    /// <summary>
    /// Only an explicit Dispose clears the connected flag; the finalizer path just marks the object
    /// disposed, since there is nothing unmanaged to release.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_Disposed)
        {
            return;
        }

        if (disposing)
        {
            _IsConnected = false;
        }

        _Disposed = true;
    }

    #endregion

    #region Private

    /// <summary>
    /// Keys are uppercase domain types, matched after ToUpper. The keys are also the list of
    /// supported types that ValidateConfiguration accepts.
    /// </summary>
    private static readonly Dictionary<string, string> _SearchFilters = new()
    {
        {"AD", "(&(objectCategory=person)(objectClass=user))"},
        {"SAMBA", "(&(objectCategory=person)(objectClass=user))"},
        {"ALT",  "(objectClass=person)" },
        {"ALD",  "(objectClass=person)" },
        {"RED", "(&(objectCategory=person)(objectClass=user))"}
    };
    /// <summary>
    /// Takes the first x.y.z sequence found in package manager output as the package version.
    /// </summary>
    private static readonly Regex _VersionRegex = new("\\d+\\.\\d+\\.\\d+", RegexOptions.Compiled | RegexOptions.Singleline);
    private const string PROTOCOL_NAME = "ldap://";
    private const string PROTOCOL_NAME_SSL = "ldaps://";
    private readonly LdapConfig _Configuration = config;
    private bool _IsConnected;
    private bool _Disposed;

    /// <summary>
    /// Returns true only when both strings parse and the first is at least the second; an
    /// unparsable version on either side counts as too old.
    /// </summary>
    private static bool CompareVersions(string first, string second)
    {
        if (!VersionInfo.TryParse(first, out var version1))
        {
            return false;
        }

        if (!VersionInfo.TryParse(second, out var version2))
        {
            return false;
        }

        return version1.CompareTo(version2, 4) >= 0;
    }

    private static (string Result, string Error) RunBashCommand(string cmd) => RunBashCommand(cmd, null);

    /// <summary>
    /// Runs cmd through bash -c and returns the trimmed standard output and standard error. When a
    /// password is given, it is placed in the child's pasw environment variable, which the
    /// ldapsearch command built by GetConnectionString reads.
    /// </summary>
    private static (string Result, string Error) RunBashCommand(string cmd, string? password)
    {
        using Process process = new();
        process.StartInfo = new ProcessStartInfo()
        {
            FileName = "bash",
            Arguments = "-c \"" + cmd,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            CreateNoWindow = true,
        };
        if (password != null)
        {
            process.StartInfo.Environment["pasw"] = password;
        }

        process.Start();
        // Standard output is read to the end before standard error, and both are read before
        // WaitForExit.
        var output = process.StandardOutput.ReadToEnd().Trim('\n').Trim('\r');
        var err = process.StandardError.ReadToEnd().Trim('\n').Trim('\r');
        process.WaitForExit();

        return (output, err);
    }

    /// <summary>
    /// Astra is Debian-based, so dpkg is queried; ldap-utils must be at least 2.4.47.
    /// </summary>
    private static void ValidateAstraRequirements()
    {
        // Проверяем наличие ldap-utils
        var commandResult = RunBashCommand("dpkg -l | grep 'ldap-utils'");
        var result = commandResult.Result;
        if (string.IsNullOrEmpty(result))
        {
            throw new InvalidOperationException(string.Format(Resources.Packet_NotInstalled, "ldap-utils"));
        }

        var match = _VersionRegex.Match(result);
        if (!match.Success)
        {
            throw new InvalidOperationException(string.Format(Resources.FailedToDeterminePaclage_Version, "ldap-utils"));
        }

        if (!CompareVersions(match.Value, "2.4.47"))
        {
            throw new InvalidOperationException(string.Format(Resources.VersionOfPackage_IsLessThanRequired, "ldap-utils"));
        }
    }

    /// <summary>
    /// Uses rpm instead of dpkg; openldap-clients must be at least 2.4.55.
    /// </summary>
    private static void ValidateRedRequirements()
    {
        // Проверяем наличие openldap-clients
        var commandResult = RunBashCommand("rpm -qa | grep 'openldap-clients'");
        var result = commandResult.Result;
        if (string.IsNullOrEmpty(result))
        {
            throw new InvalidOperationException(string.Format(Resources.Packet_NotInstalled, "openldap-clients"));
        }

        var match = _VersionRegex.Match(result);
        if (!match.Success)
        {
            throw new InvalidOperationException(string.Format(Resources.FailedToDeterminePaclage_Version, "openldap-clients"));
        }

        if (!CompareVersions(match.Value, "2.4.55"))
        {
            throw new InvalidOperationException(string.Format(Resources.VersionOfPackage_IsLessThanRequired, "openldap-clients"));
        }
    }

    /// <summary>
    /// Same check as the RED branch but with a higher minimum of 2.4.59.
    /// </summary>
    private static void ValidateAltRequirements()
    {
        // Проверяем наличие openldap-clients
        var commandResult = RunBashCommand("rpm -qa | grep 'openldap-clients'");
        var result = commandResult.Result;
        if (string.IsNullOrEmpty(result))
        {
            throw new InvalidOperationException(string.Format(Resources.Packet_NotInstalled, "openldap-clients"));
        }

        var match = _VersionRegex.Match(result);
        if (!match.Success)
        {
            throw new InvalidOperationException(string.Format(Resources.FailedToDeterminePaclage_Version, "openldap-clients"));
        }

        if (!CompareVersions(match.Value, "2.4.59"))
        {
            throw new InvalidOperationException(string.Format(Resources.VersionOfPackage_IsLessThanRequired, "openldap-clients"));
        }
    }

    /// <summary>
    /// Преобразует переданную строку к строке в формате SINGLE_QUOTED.
    /// </summary>
    private static string ToSingleQuotedString(string value)
    {
        // Cuts the value at each quote: the text before the quote is wrapped in single quotes, and
        // the quote itself is added in escaped form. For example, ab'c becomes 'ab' then \' then
        // 'c', giving 'ab'\''c'.
        var currentString = value;
        StringBuilder sb = new();
        do
        {
            // Найдем если в строке есть кавычки
            var ind = currentString.IndexOfAny([ '\'', '"' ]);
            if (ind >= 0)
            {
                // В строке есть ковычки. Из всей строки куски до ковычки заключим в одиночные ковычки (экранирование bash).
                // Сами ковычки так же будут считаться в экранированном виде
                var quote = currentString[ind];

                // Если в начале не кавычка значит есть часть до нее. Берем до кавычки.
                if (ind > 0)
                {
                    sb.Append(string.Concat("'", currentString.AsSpan(0, ind), "'"));
                }

                // Линукс интерпретирует одиночные кавычки буквально, не распознавая специальных символов
                if (quote == '\'')
                {
                    // A single quote cannot appear inside single quotes, so it is emitted bare
                    // with a backslash, outside any quoting.
                    sb.Append($"\\{quote}");
                }
                else
                {
                    // A double quote gets a backslash so it does not end the double-quoted text
                    // passed after bash -c; it stays inside single quotes, so bash sees a literal
                    // double quote.
                    sb.Append($"'\\{quote}'");
                }

                // Вырезаем переданную часть из текущей строки
                if (currentString.Length > ind)
                {
                    currentString = currentString.Substring(ind + 1);
                }
                else
                {
                    currentString = string.Empty;
                }
            }
            else if (currentString != string.Empty)
            {
                // В строке не нашлось кавычек, получаем строку в одиночных кавычках
                sb.Append($"'{currentString}'");

                // Завершаем цикл
                currentString = string.Empty;
            }
        } while (currentString != string.Empty);

        if (sb.Length == 0)
        {
            // An empty input still yields an empty quoted argument, so the command keeps its
            // argument count.
            return "''";
        }

        return sb.ToString();
    }

    /// <summary>
    /// Groups LDIF output into one line list per entry. Empty lines and lines starting with # are
    /// skipped. A line starting with dn starts a new entry once the current one has more than one
    /// line. Lines starting with a space or tab are joined onto the previous line without that
    /// first character.
    /// </summary>
    private static List<List<string>> SplitSearchResults(string source)
    {
        List<List<string>> result = [];

        var lines = source.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).ToList();
        List<string> currentUserLines = [];
        for (var i = 0; i < lines.Count; i++)
        {
            var line = lines[i];
            if (line.StartsWith('#'))
            {
                continue;
            }

            if (line.StartsWith("dn", StringComparison.OrdinalIgnoreCase) && currentUserLines.Count > 1)
            {
                result.Add(currentUserLines);
                currentUserLines = [];
            }

            currentUserLines.Add(line);

            // Перечитываем последующие строки, которые переносятся в связи с ограничением длины
            if (i != lines.Count - 1)
            {
                // Consumes continuation lines ahead of the outer loop; setting i to j - 1 makes
                // the outer increment land on the first line that is not a continuation.
                for (var j = i + 1; j < lines.Count; j++)
                {
                    var nextLine = lines[j];
                    if (nextLine.StartsWith(' ') || nextLine.StartsWith('\t'))
                    {
                        currentUserLines[^1] += nextLine[1..];
                    }
                    else
                    {
                        i = j - 1;
                        break;
                    }
                }
            }
        }

        // The last entry has no following dn line to close it, so it is added here under the same
        // more-than-one-line rule.
        if (currentUserLines.Count > 1)
        {
            result.Add(currentUserLines);
        }

        return result;
    }

    /// <summary>
    /// Turns a block into a dictionary keyed by the lowercased text before the first colon. Lines
    /// with no colon, or with the colon first, are ignored.
    /// </summary>
    private static Dictionary<string, string> BlockToParameters(List<string> block)
    {
        Dictionary<string, string> result = [];

        foreach (var item in block)
        {
            var separatorIndex = item.IndexOf(':');
            if (separatorIndex >= 1)
            {
                // Нашелся разделитель ключ-значение
                var attribute = item[..separatorIndex].ToLower();
                var attributeValue = item[(separatorIndex + 1)..].TrimStart(['<', ' ']).Trim('\n', '\t', '\r', ' ');

                // Данные могут повторяться
                // Добавляем в коллекцию
                if (result.TryGetValue(attribute, out var val))
                {
                    // Repeated attributes, such as several memberOf lines, are joined into one
                    // value separated by newlines.
                    result[attribute] = val + Environment.NewLine + attributeValue;
                }
                else
                {
                    result.Add(attribute, attributeValue);
                }
            }
        }
        return result;
    }

    private static string ConvertLogin(string login)
    {
        if (string.IsNullOrEmpty(login) || !login.Contains('@'))
        {
            return login;
        }

        var separatorIndex = login.LastIndexOf('@');
        if (separatorIndex == login.Length - 1)
        {
            return login[..separatorIndex];
        }

        var userLogin = login[..separatorIndex];
        var domainName = login[(separatorIndex + 1)..];
        var nameParts = domainName.Split('.');
        if (nameParts.Length >= 1)
        {
            return nameParts[0] + @"\" + userLogin;
        }

        return userLogin;
    }

    /// <summary>
    /// Returns a ModelStateDictionary keyed by configuration field names so the errors can be shown
    /// against those fields. An empty result means the configuration is valid.
    /// </summary>
    private static ModelStateDictionary ValidateConfiguration(LdapConfig config)
    {
        ModelStateDictionary result = new();
        if (config.AuthenticationType == LdapAuthenticationType.Anonymous)
        {
            result.AddModelError("authenticationType", Resources.AnonymousConnectionToTheDomainControllerIsNotAllowed);
        }

        if (string.IsNullOrEmpty(config.ControllerHost))
        {
            result.AddModelError("controllerHost", Welletec.Resources.ValueRequired);
        }
        else if (!string.IsNullOrEmpty(config.DomainName) && config.ControllerHost.EndsWith(config.DomainName))
        {
            result.AddModelError("controllerHost", Resources.ControllerNameMustBeSetWithoutSpecifyingDomainName);
        }

        if (string.IsNullOrEmpty(config.DomainName))
        {
            result.AddModelError("domainName", Welletec.Resources.ValueRequired);
        }
        else if (!string.IsNullOrEmpty(config.ControllerHost) && config.DomainName.StartsWith(config.ControllerHost))
        {
            result.AddModelError("domainName", Resources.DomainNameMustNotContainTheNameOfTheController);
        }

        if (string.IsNullOrEmpty(config.Login))
        {
            result.AddModelError("login", Welletec.Resources.ValueRequired);
        }

        if (string.IsNullOrEmpty(config.Password))
        {
            result.AddModelError("password", Welletec.Resources.ValueRequired);
        }

        // A certificate file is needed only when SSL is on and the server certificate is compared
        // with a local one; the file must exist at validation time.
        if (config.Ssl.Enabled && config.Ssl.CertificateProcessingMethod == LdapCertificateProcessingMethod.CompareWithLocal)
        {
            if (string.IsNullOrEmpty(config.Ssl.CertificatePath))
            {
                result.AddModelError("certificatePath", Resources.LdapSslCerificatePathRequired);
            }
            else if (!File.Exists(config.Ssl.CertificatePath))
            {
                result.AddModelError("certificatePath", Welletec.Resources.FileNotFound);
            }
        }

        if (!_SearchFilters.ContainsKey(config.DomainType.ToUpper()))
        {
            result.AddModelError("domainType", Resources.InvalidTypeOfDomainController);
        }

        return result;
    }

    /// <summary>
    /// Walks the configured attributes in order. Each one is looked up by its lowercased name to
    /// match the keys from BlockToParameters, and its value is sent to a UserDto property or to the
    /// extra Attributes list.
    /// </summary>
    private UserDto CreateUser(Dictionary<string, string> attributes)
    {
        UserDto user = new()
        {
            Attributes = [],
        };
        foreach (var attribute in _Configuration.UsersAttributes)
        {
            if (attributes.TryGetValue(attribute.Name.ToLower(), out var attributeValue))
            {
                // Without a rule, ^.*$ with Singleline matches the whole value, newlines included,
                // so the value passes through unchanged apart from trimming.
                var rule = !string.IsNullOrEmpty(attribute.TransformationRule) ? attribute.TransformationRule : "^.*$";
                Regex regex = new(rule, RegexOptions.Singleline);
                // After BlockToParameters, a base64 value still begins with the second colon of
                // "::", while plain values do not.
                if (attributeValue.StartsWith(':'))
                {
                    // Признаком base-64 закодированной строки является двоеточие в начале вместо пробела
                    attributeValue = attributeValue[1..].Trim();

                    if (attribute.ValueType == "guid")
                    {
                        try
                        {
                            // The bytes are turned into 32 hex digits and parsed as a Guid in
                            // stored order, so the text differs from new Guid(byte[]), which
                            // reorders the first three groups.
                            attributeValue = new Guid(Convert.ToHexString(Convert.FromBase64String(attributeValue))).ToString();
                        }
                        catch
                        {
                            // An attribute that fails to decode is skipped for this user; the
                            // remaining attributes are still processed.
                            continue;
                        }
                    }
                    else
                    {
                        try
                        {
                            attributeValue = Encoding.UTF8.GetString(Convert.FromBase64String(attributeValue));
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }

                // Only the first regex match is kept, and no match gives an empty string. For
                // named properties, a later attribute with the same destination overwrites an
                // earlier one; unknown destinations are all kept.
                switch (attribute.DestinationName)
                {
                    case nameof(UserDto.ExternalId):
                        user.ExternalId = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.Login):
                        user.Login = ConvertLogin(regex.Match(attributeValue).Value.Trim());
                        break;
                    case nameof(UserDto.FirstName):
                        user.FirstName = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.MiddleName):
                        user.MiddleName = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.LastName):
                        user.LastName = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.Description):
                        user.Description = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.Email):
                        user.Email = regex.Match(attributeValue).Value.Trim();
                        break;
                    case nameof(UserDto.Phone):
                        user.Phone = regex.Match(attributeValue).Value.Trim();
                        break;
                    default:
                        user.Attributes.Add(new AttributeValueDto()
                        {
                            Name = attribute.DestinationName,
                            Value = regex.Match(attributeValue).Value.Trim()
                        });
                        break;
                }
            }
        }

        return user;
    }

    /// <summary>
    /// Builds the ldapsearch prefix shared by Connect and GetUsers: server URI, simple bind as the
    /// configured login, and the password read from pasw.
    /// </summary>
    private string GetConnectionString()
    {
        string serverHost;
        if (_Configuration.Ssl.Enabled && !_Configuration.Ssl.UseTls)
        {
            if (!_Configuration.ControllerHost.Contains(_Configuration.DomainName))
            {
                serverHost = PROTOCOL_NAME_SSL + _Configuration.ControllerHost + "." + _Configuration.DomainName;
            }
            else
            {
                serverHost = PROTOCOL_NAME_SSL + _Configuration.ControllerHost;
            }
        }
        else
        {
            serverHost = PROTOCOL_NAME + _Configuration.ControllerHost + "/" + _Configuration.DomainName;
        }

        string passwordVariable = GetCertProcessingMethod();
        // With StartTLS, -ZZ makes ldapsearch fail unless TLS is negotiated.
        var tlsFlags = _Configuration.Ssl.UseTls ? " -ZZ" : string.Empty;
        // The certificate variables are written in front of ldapsearch, so they apply only to that
        // command. -y reads the password from a process substitution that prints pasw; the escaped
        // quotes around it follow the same argument-quoting pattern as ToSingleQuotedString.
        return passwordVariable + $" ldapsearch -LLL -H {ToSingleQuotedString(serverHost)} -x -D {ToSingleQuotedString(_Configuration.Login)} -y <(printf '%s' \\\"${{pasw}}\\\"){tlsFlags}";
    }

    /// <summary>
    /// Returns a leading-space environment assignment, or an empty string, to put in front of
    /// ldapsearch. LDAPTLS_CACERT points the OpenLDAP client at the local certificate file, and
    /// LDAPTLS_REQCERT=never turns off server certificate checking.
    /// </summary>
    private string GetCertProcessingMethod()
    {
        if (_Configuration.Ssl.CertificateProcessingMethod == LdapCertificateProcessingMethod.CompareWithLocal)
        {
            return " LDAPTLS_CACERT=" + ToSingleQuotedString(_Configuration.Ssl.CertificatePath ?? string.Empty);
        }
        else if (_Configuration.Ssl.CertificateProcessingMethod == LdapCertificateProcessingMethod.AlwaysTrust)
        {
            return " LDAPTLS_REQCERT=never";
        }
        else
        {
            return string.Empty;
        }
    }

    #endregion
}
