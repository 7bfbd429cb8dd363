/*
 * Verifies that a login names an existing account: it returns quietly when the account exists and
 * throws when it does not. CheckDomainUserExists runs each call under a lock and loads connection
 * settings once from a key=value file in the user's application-data folder. Logins prefixed with
 * this machine's short host name go to a local Windows account lookup, and all others go to an
 * LDAP search. The LDAP path binds with optional configured credentials, reads the directory's
 * default naming context, searches it by account name or user principal name, and logs timings,
 * plus a diagnostic trail on failure.
 */
using Welletec.Polynom.Tools.Log;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices.Protocols;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Security.Principal;
using System.Text;


namespace Welletec.Polynom.Wrapper.Security.Extensions.Model
{
    public class DomainUserExistsChecker : IDomainUserExistsChecker
    {
        private const string DomainFileName = "domain.ini";
        private readonly Dictionary<string, string> _domainStrings = new Dictionary<string, string>();
        /// <summary>
        /// Set before the file is read, so a missing or unreadable file is not retried for the life
        /// of this instance.
        /// </summary>
        private bool _readed;
        private readonly object _lock = new object();
        private const string CDomain = "Domain";
        private const string CUser = "User";
        private const string CPassword = "Password";
        private const string CAuthType = "AuthType";
        private const string CReferralChasing = "ReferralChasing";
        private const string CSealing = "Sealing";
        private const string CSaslMethod = "SaslMethod";

        private void ReadDomainFile()
        {
            if (_readed)
            {
                return;
            }
            _readed = true;
            var domainFileName = Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create),
                Welletec.Polynom.Common.Environment.CompanyName), Welletec.Polynom.Common.Environment.ProjectName), DomainFileName);
            try
            {
                if (!File.Exists(domainFileName))
                {
                    Logger.Current.Info("File " + domainFileName + " not exists");
                    return;
                }
                Logger.Current.Info("File " + domainFileName + " exists");
                using (var sr = new StreamReader(new FileStream(domainFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    // Entries are separated by ';' and each is KEY=VALUE, e.g.
                    // "Domain=dc1:389;User=svc;AuthType=2". An entry with no '=' or more than one,
                    // such as "Password=a=b", splits into the wrong count and is skipped. A
                    // repeated key keeps its last value, and keys are matched case-sensitively.
                    var strings = sr.ReadToEnd().Split(';').Where(t => !string.IsNullOrEmpty(t));
                    foreach (var x in strings)
                    {
                        var t = x.Split('=');
                        if (t.Length == 2)
                        {
                            _domainStrings[t[0]] = t[1];
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Current.Warn("Cant read file " + domainFileName);
                Logger.Current.Error(exception);
            }
        }

        /// <summary>
        /// Returns the local machine name up to its first dot, e.g. "pc01.corp.local" becomes
        /// "pc01", for comparison with the prefix of down-level logins.
        /// </summary>
        private static string GetHostName()
        {
            var hostName = Dns.GetHostEntry(string.Empty).HostName;
            var index = hostName.IndexOf('.');
            if (index >= 0)
            {
                hostName = hostName.Substring(0, index);
            }

            return hostName;
        }

        private void FindDomainUserLdap(string login)
        {
            var log = new StringBuilder();
            var marker = login.Contains("@");
            var parts = marker ? login.Split('@') : login.Split('\\');
            var serverName = marker ? parts.First() : parts.Last();
            var domain = _domainStrings.TryGetValue(CDomain, out string text) ? text : marker ? parts.Last() : parts.First();
            // A Domain value like "dc1:636" selects host dc1 on port 636; with no colon or more
            // than one, the whole string is passed as the server. This parsing runs before the try
            // block, so a bad port number surfaces without the diagnostic log below.
            var domainPorts = domain.Split(':');
            var domainServer = domainPorts.First();
            var ldapIdentifier = domainPorts.Length == 2 ? new LdapDirectoryIdentifier(domainServer, int.Parse(domainPorts[1])) : new LdapDirectoryIdentifier(domain);
            try
            {
                var stopWatch = new Stopwatch();
                stopWatch.Start();
                log.AppendLine(domain);
                NetworkCredential networkCredential = null;
                if (_domainStrings.TryGetValue(CUser, out var user))
                {
                    log.AppendLine(user);
                    networkCredential = new NetworkCredential(user,
                        _domainStrings.TryGetValue(CPassword, out var password) ? password : string.Empty);
                }
                // AuthType and ReferralChasing are read as integer values of their enums;
                // ReferralChasing defaults to All on Windows and None elsewhere.
                var atype = _domainStrings.TryGetValue(CAuthType, out var authTypeText) ? (AuthType)int.Parse(authTypeText) : AuthType.Negotiate;
                log.AppendLine(atype.ToString());
                var referralChasing = _domainStrings.TryGetValue(CReferralChasing, out var referralChasingText) ? (ReferralChasingOptions)int.Parse(referralChasingText) : (Welletec.Polynom.Common.Environment.IsWindows ? ReferralChasingOptions.All : ReferralChasingOptions.None);
                log.AppendLine(referralChasing.ToString());
                using (var ldapConnection = new LdapConnection(ldapIdentifier))
                {
                    ldapConnection.AuthType = atype;
                    log.Append(ldapConnection.SessionOptions.ProtocolVersion.ToString()).Append(" ").AppendLine(ldapConnection.AuthType.ToString());
                    ldapConnection.SessionOptions.ProtocolVersion = 3;
                    log.Append(ldapConnection.SessionOptions.ProtocolVersion.ToString()).Append(" ").AppendLine(ldapConnection.AuthType.ToString());
                    ldapConnection.SessionOptions.ReferralChasing = referralChasing;
                    if (_domainStrings.TryGetValue(CSealing, out var sealing))
                    {
                        log.Append("Sealing=").AppendLine(sealing);
                        ldapConnection.SessionOptions.Sealing = int.Parse(sealing) == 1;
                    }
                    if (_domainStrings.TryGetValue(CSaslMethod, out var saslMethod))
                    {
                        log.Append("Sasl=").AppendLine(saslMethod);
                        ldapConnection.SessionOptions.SaslMethod = saslMethod;
                    }
                    
                    ldapConnection.Bind(networkCredential);
                    var bindTime = stopWatch.Elapsed;
                    log.Append(ldapConnection.SessionOptions.ProtocolVersion.ToString()).Append(" ").AppendLine(ldapConnection.AuthType.ToString());
                    // A base-scope search with a null distinguished name reads the root entry,
                    // whose defaultNamingContext gives the base DN for the user search.
                    var searchRequest1 = new SearchRequest(null, "(objectClass=*)", SearchScope.Base, "defaultNamingContext", "highestCommittedUSN");
                    var distinguishedName = (string)((SearchResponse)ldapConnection.SendRequest(searchRequest1)).Entries[0].Attributes["defaultNamingContext"][0];
                    log.AppendLine(distinguishedName);
                    // Login parts are escaped so characters like '*' or '(' cannot change the
                    // filter. A UPN-style login matches either the full userPrincipalName or a
                    // samAccountName equal to the part before '@'.
                    var filter = marker ? $"(&(objectCategory=person)(|(userPrincipalName={EscapeLdapSearchFilter(login)})(samAccountName={EscapeLdapSearchFilter(serverName)})))"
                        : $"(&(objectCategory=person)(samAccountName={EscapeLdapSearchFilter(serverName)}))";
                    log.AppendLine(distinguishedName).AppendLine(filter);
                    var searchRequest2 = new SearchRequest(distinguishedName, filter, SearchScope.Subtree,
                        "samAccountName", "userPrincipalName");
                    // The DomainScope control asks the server to keep the search within this
                    // domain without generating referrals.
                    var control = new SearchOptionsControl(System.DirectoryServices.Protocols.SearchOption.DomainScope);
                    searchRequest2.Controls.Add(control);
                    var searchResponse = (SearchResponse)ldapConnection.SendRequest(searchRequest2);
                    stopWatch.Stop();
                    var totalTime = stopWatch.Elapsed;
                    var result = searchResponse != null && searchResponse.Entries.Count > 0;
                    log.AppendLine(result ? $"Found: {searchResponse.Entries.Count}" : "Not found");
                    Logger.Current.Info($"FindDomainUserLdap({domainServer};bind={bindTime:g};total={totalTime:g})={result}");
                    // Only a search with at least one entry returns normally; an empty result
                    // falls through to the InvalidCredentialException after the connection is
                    // disposed.
                    if (result) return;
                }
            }
            catch (Exception exception)
            {
                // The trail of domain, user, auth settings and naming context is written only on
                // failure, and then the original exception is rethrown.
                Logger.Current.Info(log.ToString());
                Logger.Current.Error(exception);
                if (exception is LdapException ldapException)
                {
                    Logger.Current.Info(ldapException.ServerErrorMessage);
                }
                throw;
            }
            throw new InvalidCredentialException();
        }

        /// <summary>
        /// Replaces filter-special characters with backslash hex escapes, e.g. "a*b(c)" becomes
        /// "a\2ab\28c\29"; '/' is escaped as well.
        /// </summary>
        private static string EscapeLdapSearchFilter(string searchFilter)
        {
            var escapedFilter = new StringBuilder(searchFilter.Length);

            foreach (char currentChar in searchFilter)
            {
                switch (currentChar)
                {
                    case '\\':
                        escapedFilter.Append("\\5c");
                        break;
                    case '*':
                        escapedFilter.Append("\\2a");
                        break;
                    case '(':
                        escapedFilter.Append("\\28");
                        break;
                    case ')':
                        escapedFilter.Append("\\29");
                        break;
                    case '\0':
                        escapedFilter.Append("\\00");
                        break;
                    case '/':
                        escapedFilter.Append("\\2f");
                        break;
                    default:
                        escapedFilter.Append(currentChar);
                        break;
                }
            }

            return escapedFilter.ToString();
        }

        /// <summary>
        /// Translate throws when the account cannot be mapped to a security identifier; its result
        /// is discarded because only the exception matters.
        /// </summary>
        private static void FindLocalUser(string login)
        {
            var ntAccount = new NTAccount(login);
            ntAccount.Translate(typeof(SecurityIdentifier));
        }

        public void CheckDomainUserExists(string login)
        {
            if (string.IsNullOrEmpty(login))
            {
                throw new ArgumentNullException(nameof(login));
            }

            // The lock guards the one-time file read and its flag, which are otherwise
            // unsynchronized, and keeps lookups from running concurrently.
            lock (_lock)
            {
                ReadDomainFile();
                var hostName = GetHostName();
                // Only a login of the form HOST\name with this machine's short name, ignoring
                // case, counts as local; e.g. on host pc01, "PC01\bob" is local while "bob@pc01"
                // goes to LDAP.
                var isLocal = login.StartsWith(hostName + "\\", StringComparison.InvariantCultureIgnoreCase);
                Logger.Current.Info($"Host: [{hostName}] Auth: [{login}] IsLocal: {isLocal}");
                if (isLocal)
                {
                    FindLocalUser(login);
                    return;
                }

                FindDomainUserLdap(login);
            }
        }
    }
}
