/*
 * Reads organizational units and the computers under them from Active Directory through
 * System.DirectoryServices and returns them as ADOU lists holding ADComputer children. Both search
 * methods turn a dotted domain name into a DC= naming context, run a subtree search for OUs, then
 * run a second search rooted at each OU for computers, parse every distinguished name through
 * ADElement.Parse and number the results. Search exceptions are caught and their message comes
 * back in a (success, OUs, error) tuple. GetOUWithComputers can target a given server and
 * credentials and afterwards keeps each computer only in its deepest OU, while CheckupConnection
 * only prints test outcomes to the console.
 */
using Welletec.GARVANEX.Common;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.DirectoryServices.Protocols;
using System.Net.NetworkInformation;

namespace Welletec.GARVANEX.Console.Data.ADSearch;

public static class LdapDirectoryService
{
  /// <summary>
  /// Searches the domain this machine belongs to using the current process credentials. The bool is
  /// true only when the whole search finished without an exception; OUs found before a failure are
  /// still returned in the list.
  /// </summary>
  public static (bool, List<ADOU>, string) GetComputersWithOU()
  {
    bool result = false;
    string error = "";
    List<ADOU> findedOUs = new List<ADOU>();
    List<ADComputer> findedComputers = new List<ADComputer>();
    int idx = 0;
    // A machine domain of "corp.local" becomes "DC=corp,DC=local": each label gets a ",DC=" prefix
    // and Substring(1) drops the leading comma. Split always returns at least one element, so an
    // empty domain yields "DC=".
    string computerDomain = IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower();
    string defaultNamingContext = "";
    string[] vs = computerDomain.Split(".");
    if (vs != null && vs.Count() > 0)
    {
      foreach (string v in vs)
      {
        defaultNamingContext += ",DC=" + v;
      }
      defaultNamingContext = defaultNamingContext.Substring(1);
    }
    try
    {
      using (var DirectorySearcher_Entry = new DirectoryEntry("LDAP://" + defaultNamingContext))
      {
        using (var LDAP_DirectorySearcher = new DirectorySearcher(DirectorySearcher_Entry))
        {
          LDAP_DirectorySearcher.Filter = "(objectCategory=organizationalUnit)";
          LDAP_DirectorySearcher.SizeLimit = int.MaxValue;
          // A non-zero PageSize makes the search paged, so results beyond the server's per-query
          // limit are still returned.
          LDAP_DirectorySearcher.PageSize = int.MaxValue;
          foreach (SearchResult result_1 in LDAP_DirectorySearcher.FindAll())
          {
            using (DirectoryEntry resEnt = result_1.GetDirectoryEntry())
            {
              string path = resEnt.Path.Substring(resEnt.Path.IndexOf("OU="));
              ADOU ou = new ADOU();
              ou.Path = path;
              ou.Parse(path);
              ou.Name = ou.ouName;
              // OUs are numbered 1, 2, 3 in the order the server returns them.
              ou.Index = ++idx;
              findedOUs.Add(ou);
              ResultPropertyCollection resultPropColl = result_1.Properties;
              // Dumps every attribute of the OU result to the console, one value per line under
              // its attribute name.
              System.Console.WriteLine("The properties of the " + ou.Name + " are :");
              foreach (string propertyKey in resultPropColl.PropertyNames)
              {
                string tap = "    ";
                System.Console.WriteLine(propertyKey + " = ");
                foreach (object objProperty in resultPropColl[propertyKey])
                  System.Console.WriteLine(tap + objProperty?.ToString());
              }
              // Rooted at the OU with the default subtree scope, so computers in nested OUs are
              // returned here as well as under their own OU.
              using (var LDAP_DirectorySearcher_In = new DirectorySearcher(resEnt))
              {
                LDAP_DirectorySearcher_In.Filter = "(objectCategory=computer)";
                LDAP_DirectorySearcher_In.SizeLimit = int.MaxValue;
                LDAP_DirectorySearcher_In.PageSize = int.MaxValue;
                foreach (SearchResult result_In in LDAP_DirectorySearcher_In.FindAll())
                {
                  path = result_In.Path.Substring(result_In.Path.IndexOf("CN="));
                  string[] parts = path.Split(new char[] { ',' });
                  string fullName = "";
                  string fullNameOU = "";
                  foreach (string part in parts)
                  {
                    if (part.StartsWith("CN=") || part.StartsWith("DC="))
                      fullName = fullName + "." + part.Substring("CN=".Length);
                  }
                  for (int i = parts.Length - 1; i > -1; i--)
                  {
                    if (parts[i].StartsWith("OU="))
                      fullNameOU = fullNameOU + "/" + parts[i].Substring("OU=".Length);
                  }
                  fullName = fullName.Substring(1);
                  fullNameOU = fullNameOU.Substring(1);
                  ADComputer comp = new ADComputer();
                  comp.Path = path;
                  comp.Parse(comp.Path);
                  // FullName starts as cn plus the OU path, such as "pc1/HQ/Sales", and is
                  // replaced by the dnshostname attribute when present.
                  comp.FullName = comp.ouName;
                  ResultPropertyCollection resultPropColl_In = result_In.Properties;
                  if (resultPropColl_In.Contains("dnshostname")) { comp.FullName = resultPropColl_In["dnshostname"][0].ToString(); }
                  else System.Console.WriteLine("comp " + comp.FullName + " NOT contains property 'dnshostname'");
                  // A computer is attached only to the first OU that returns it, matched by
                  // FullName, so which OU keeps a nested computer depends on the order the OU
                  // search returned them.
                  if (!findedComputers.Any(c => c.FullName == comp.FullName))
                  {
                    if (ou.Computers == null) ou.Computers = new List<ADComputer>();
                    ou.Computers.Add(comp);
                    findedComputers.Add(comp);
                  }
                }
              }
              if (ou.Computers != null)
              {
                int compIdx = 0;
                // Assigns Index 1..n in FullName order without reordering the list itself; names
                // b, a, c in list order get indexes 2, 1, 3.
                ou.Computers.OrderBy(comp => comp.FullName).ToList().ForEach(comp => comp.Index = ++compIdx);
              }
            }
          }
        }
      }
      result = true;
    }
    catch (Exception ex)
    {
      error = ex.Message;
    }
    return (result, findedOUs, error);
  }
  /// <summary>
  /// Like GetComputersWithOU but can target a given server, domain and credentials, records extra
  /// attributes and resolves nested OUs afterwards. The bool is true only when no exception
  /// occurred and at least one OU still holds computers.
  /// </summary>
  public static (bool, List<ADOU>, string) GetOUWithComputers(string? ldapHost, string? ldapDomain, string? ldapLogin, string? ldapPassword, bool useSSL)
  {
    bool result = false;
    string error = "";
    List<ADOU> findedOUs = new List<ADOU>();
    List<(ADComputer, ADOU)> findedComputers = new();
    int idx = 0;
    // Uses ldapDomain unless it is Empty(); otherwise falls back to this machine's domain,
    // lowercased.
    string computerDomain = !(ldapDomain ?? "").Empty() ? ldapDomain ?? "" : IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower();
    DomainController? domCtrl = default;
    Domain? searchDomain = default;
    try
    {
      try
      {
        DirectoryContext context;
        // Without a host the context names the domain so a controller is located for it; with a
        // host, that specific server is contacted.
        if (string.IsNullOrEmpty(ldapHost))
        {
          context = new DirectoryContext(DirectoryContextType.Domain, computerDomain, ldapLogin, ldapPassword);
        }
        else
        {
          context = new DirectoryContext(DirectoryContextType.DirectoryServer, ldapHost, ldapLogin, ldapPassword);
        }
        try
        {
          domCtrl = DomainController.GetDomainController(context);
          searchDomain = Domain.GetDomain(context);
          // When ldapDomain is Empty() the domain name reported by the directory replaces the
          // locally derived one.
          computerDomain = ldapDomain.Empty() ? searchDomain.Name : ldapDomain ?? "";
        }
        catch (Exception _err)
        {
          // A host given in UNC form such as "\\dc1" is retried as "dc1"; any other failure is
          // rethrown and ends up as the error message.
          if (!ldapHost.Empty() && ldapHost.StartsWith("\\\\"))
          {
            ldapHost = ldapHost.Substring(2);
            context = new DirectoryContext(DirectoryContextType.DirectoryServer, ldapHost, ldapLogin, ldapPassword);
            domCtrl = DomainController.GetDomainController(context);
            searchDomain = Domain.GetDomain(context);
            computerDomain = ldapDomain.Empty() ? searchDomain.Name : ldapDomain ?? "";
          }
          else throw _err;
        }
        string defaultNamingContext = "";
        // Same dotted-name conversion as above, now on the possibly directory-supplied domain
        // name.
        string[] vs = computerDomain.Split(".");
        if (vs != null && vs.Count() > 0)
        {
          foreach (string v in vs)
          {
            defaultNamingContext += ",DC=" + v;
          }
          defaultNamingContext = defaultNamingContext.Substring(1);
        }
        try
        {
          var fullldapPath = "LDAP://" + (ldapHost.Empty() ? "" : ldapHost + "/") + defaultNamingContext;
          try
          {
            // This probe bind only logs the authentication type and port or the error; its outcome
            // does not affect the search below and the connection is not reused.
            var ldapId = new LdapDirectoryIdentifier(ldapHost);
            var ldapconnection = new LdapConnection(ldapId);
            ldapconnection.Bind();
            string ldif = $"LdapConnection default bind authMech {ldapconnection.AuthType} port {ldapId.PortNumber}";
            System.Console.WriteLine(ldif);
          }
          catch (Exception _err)
          {
            System.Console.WriteLine("LdapConnection default bind error: " + _err.Message);
          }
          // Explicit credentials are passed only when both login and password are not Empty();
          // otherwise the entry binds as the current process account.
          using (var DirectorySearcher_Entry = !ldapLogin.Empty() && !ldapPassword.Empty() ? new DirectoryEntry(fullldapPath, ldapLogin, ldapPassword) : new DirectoryEntry(fullldapPath))
          {
            // Logs the account name and authentication type the directory entry will use.
            string ldif = $"Запрос к LDAP выполняется под учетной записью {DirectorySearcher_Entry.Username} AuthenticationType: {DirectorySearcher_Entry.AuthenticationType}";
            System.Console.WriteLine(ldif);
            using (var LDAP_DirectorySearcher = new DirectorySearcher(DirectorySearcher_Entry))
            {
              LDAP_DirectorySearcher.Filter = "(objectCategory=OrganizationalUnit)";
              LDAP_DirectorySearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
              LDAP_DirectorySearcher.SizeLimit = int.MaxValue;
              LDAP_DirectorySearcher.PageSize = int.MaxValue;
              foreach (SearchResult resOU in LDAP_DirectorySearcher.FindAll())
              {
                using (DirectoryEntry de = resOU.GetDirectoryEntry())
                {
                  string path = de.Path.Substring(de.Path.IndexOf("OU="));
                  ADOU ou = new ADOU();
                  ou.Path = path;
                  ou.Parse(path);
                  ou.Name = ou.ouName;
                  ou.Index = ++idx;
                  findedOUs.Add(ou);
                  // NoConsoleOutput suppresses only this per-OU banner; the other console messages
                  // in this method are still written.
                  if (!ProcessSettings.NoConsoleOutput)
                  {
                    System.Console.WriteLine("\n-------------------------------------------------------------------------");
                    System.Console.WriteLine($"FoundOU: name {ou.Name} path {de.Path} level {ou.ouLevel}");
                    System.Console.WriteLine("-------------------------------------------------------------------------");
                  }
                  using (var LDAP_DirectorySearcher_Comp = new DirectorySearcher(de))
                  {
                    LDAP_DirectorySearcher_Comp.Filter = "(objectCategory=computer)";
                    LDAP_DirectorySearcher_Comp.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                    LDAP_DirectorySearcher_Comp.SizeLimit = int.MaxValue;
                    LDAP_DirectorySearcher_Comp.PageSize = int.MaxValue;
                    // Computers are not deduplicated here: one under nested OUs is added to each
                    // of them and recorded with its OU in findedComputers for the pruning pass.
                    var Results_Comps = LDAP_DirectorySearcher_Comp.FindAll();
                    foreach (SearchResult resComp in Results_Comps)
                    {
                      path = resComp.Path.Substring(resComp.Path.IndexOf("CN="));
                      string[] parts = path.Split(new char[] { ',' });
                      string fullName = "";
                      string fullNameOU = "";
                      foreach (string part in parts)
                      {
                        if (part.StartsWith("CN=") || part.StartsWith("DC="))
                          fullName = fullName + "." + part.Substring("CN=".Length);
                      }
                      for (int i = parts.Length - 1; i > -1; i--)
                      {
                        if (parts[i].StartsWith("OU="))
                          fullNameOU = fullNameOU + "/" + parts[i].Substring("OU=".Length);
                      }
                      fullName = fullName.Substring(1);
                      fullNameOU = fullNameOU.Substring(1);
                      ADComputer comp = new ADComputer();
                      comp.Path = path;
                      comp.Parse(comp.Path);
                      comp.FullName = comp.ouName;
                      ResultPropertyCollection resultPropColl_In = resComp.Properties;
                      // A missing dnshostname is reported through CommonData.LogError and the
                      // cn/OU-based name is kept.
                      if (resultPropColl_In.Contains("dnshostname")) comp.FullName = resultPropColl_In["dnshostname"][0].ToString();
                      else CommonData.LogError("LdapDirectoryService: Не найдено свойство dnshostname для computer " + comp.ouName);
                      // operatingSystem and ipHostNumber are copied when present; otherwise OS and
                      // IP stay empty.
                      if (resultPropColl_In.Contains("operatingSystem")) comp.OS = resultPropColl_In["operatingSystem"][0].ToString();
                      if (resultPropColl_In.Contains("ipHostNumber")) comp.IP = resultPropColl_In["ipHostNumber"][0].ToString();
                      if (ou.Computers == null) ou.Computers = new List<ADComputer>();
                      ou.Computers.Add(comp);
                      findedComputers.Add((comp, ou));
                    }
                  }
                  if (ou.Computers != null)
                  {
                    int compIdx = 0;
                    // Indexes are assigned before the nested-OU pruning below, so a pruned list
                    // can keep gaps such as 1, 3.
                    ou.Computers.OrderBy(comp => comp.FullName).ToList().ForEach(comp => comp.Index = ++compIdx);
                  }
                }
              }
              // Copies sharing a FullName are grouped and every copy whose OU is shallower than
              // the deepest one is removed from that OU. pc1 found under HQ (ouLevel 1) and
              // HQ/Sales (ouLevel 2) stays only under Sales; copies tied at the deepest level all
              // stay.
              var grp = findedComputers.GroupBy(comp => comp.Item1.FullName);
              foreach (var c in grp)
              {
                int maxLevel = c.Max(comp => comp.Item2.ouLevel);
                foreach (var delComp in c.Where(c => c.Item2.ouLevel < maxLevel))
                {
                  // Remove matches by reference, and each OU holds its own ADComputer instance, so
                  // only the shallower copy is dropped.
                  delComp.Item2.Computers?.Remove(delComp.Item1);
                }
              }
              // OUs left with no computers, including those emptied by the pruning, are dropped
              // from the result.
              findedOUs.RemoveAll(ou => (ou.Computers?.Count ?? 0) == 0);
            }
          }
          // A directory whose OUs contain no computers therefore returns false with an empty error
          // string.
          result = findedOUs.Count > 0;
        }
        catch (Exception ex)
        {
          // Only the message is kept; OUs gathered before the failure are still returned with a
          // false result.
          error = ex.Message;
        }

      }
      catch (Exception ex)
      {
        error = ex.Message;
      }
    }
    finally
    {
      // Domain and DomainController are disposed even when an exception escapes, and stay null
      // when they were never obtained.
      searchDomain?.Dispose();
      domCtrl?.Dispose();
    }
    return (result, findedOUs, error);
  }

  /// <summary>
  /// Builds the naming context from domain as above and runs two independent checks, an anonymous
  /// lookup of username and then a credential check, each in its own try so a failure of the first
  /// does not skip the second. Results go only to the console; nothing is returned.
  /// </summary>
  public static void CheckupConnection(string host, int port, string domain, string username, string password)
  {
    string defaultNamingContext = "";
    string[] vs = domain.Split(".");
    if (vs != null && vs.Count() > 0)
    {
      foreach (string v in vs)
      {
        defaultNamingContext += ",DC=" + v;
      }
      defaultNamingContext = defaultNamingContext.Substring(1);
    }
    try
    {
      var query = new LdapAnonymousQuery(host, port, domain, defaultNamingContext);
      query.GetUserData(username);
    }
    catch (Exception _err)
    {
      System.Console.WriteLine("LdapAnonymousQuery.GetUserData error: " + _err.Message);
    }
    try
    {
      var credvalidation = new LdapCredentialValidation(host, port, domain, defaultNamingContext);
      // A false result from CheckUserCredential prints nothing; only success or an exception is
      // reported.
      if (credvalidation.CheckUserCredential(username, password))
      {
        System.Console.WriteLine("LdapCredentialValidation OK!");
      }
    }
    catch (Exception _err)
    {
      System.Console.WriteLine("LdapCredentialValidation.CheckUserCredential error: " + _err.Message);
    }
  }
}
