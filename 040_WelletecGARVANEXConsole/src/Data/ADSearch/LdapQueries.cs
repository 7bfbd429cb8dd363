// LDAP checks the AD connection test runs: an anonymous read of a user entry and a bind with the user's credentials.
using System.DirectoryServices.Protocols;
using System.Net;

namespace Welletec.GARVANEX.Console.Data.ADSearch;

public class LdapAnonymousQuery(string host, int port, string domain, string baseDn)
{
    /// <summary>Reads the user's entry (sAMAccountName) under baseDn with an anonymous bind.</summary>
    public SearchResultEntry? GetUserData(string username)
    {
        using var conn = new LdapConnection(new LdapDirectoryIdentifier(host, port)) { AuthType = AuthType.Anonymous };
        conn.SessionOptions.ProtocolVersion = 3;
        conn.Bind();
        var response = (SearchResponse)conn.SendRequest(new SearchRequest(baseDn, $"(sAMAccountName={username})", SearchScope.Subtree));
        return response.Entries.Count > 0 ? response.Entries[0] : null;
    }
}

public class LdapCredentialValidation(string host, int port, string domain, string baseDn)
{
    /// <summary>True when a bind as domain\username with the password succeeds.</summary>
    public bool CheckUserCredential(string username, string password)
    {
        using var conn = new LdapConnection(new LdapDirectoryIdentifier(host, port)) { AuthType = AuthType.Basic };
        conn.SessionOptions.ProtocolVersion = 3;
        try
        {
            conn.Bind(new NetworkCredential(string.IsNullOrEmpty(domain) ? username : $"{domain}\\{username}", password));
            return true;
        }
        catch (LdapException)
        {
            return false;
        }
    }
}
