/*
 * Runs the ldapsearch command-line tool to list the organizational units under a domain, then
 * queries each unit in turn for its computers, building ADOU objects that hold ADComputer lists.
 * StartSearch builds each command and hands it to ProcessQuery, which passes the output to the
 * GetOU and GetComp callbacks. Those callbacks fill the shared fields, and GetComp relies on
 * CurrentOU being set before each per-unit query. Once every unit is queried, a computer reported
 * by several units is kept only under the unit with the highest ouLevel, and units left empty are
 * dropped. Fields are never cleared, so a second StartSearch on the same instance adds to the
 * earlier results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Welletec.GARVANEX.Common;
using Microsoft.Extensions.Logging;

namespace Welletec.GARVANEX.Console.Data.ADSearch;
public class LdapConsoleSearch
{
    public string ConsoleText { get; private set; } = string.Empty;
    string Domain { get; set; } = string.Empty;
    /// <summary>
    /// Filled by GetOU; after pruning this is the list StartSearch returns.
    /// </summary>
    List<ADOU> orgUnits = new();
    /// <summary>
    /// Every parsed computer paired with the unit whose query returned it; after all queries this
    /// is used to decide which unit keeps a computer seen more than once.
    /// </summary>
    List<(ADComputer comp, ADOU ou)> ouComputers = new();

    /// <summary>
    /// Numbers units in GetOU across the whole search, and is reset to 0 before numbering the
    /// computers of each unit.
    /// </summary>
    int idx { get; set; } = 0;

    /// <summary>
    /// CurrentOU is the unit whose computer query is running; Comp is the entry opened by the
    /// latest "dn:" line, which the attribute lines after it update.
    /// </summary>
    private ADOU? CurrentOU { get; set; }
    private ADComputer? Comp { get; set; }

    public async Task<(bool success, List<ADOU>? ous, string message)> StartSearch(ILogger? logger, string ldapHost, string ldapDomain, string ldapLogin, string ldapPassword, bool useSSL, int timeoutSecInterval = 10, bool runAsync = false)
    {
        string errorMessage = "";
        bool success = false;
        string searchBase = "";
        // Each dot-separated label becomes a DC component: "corp.example.com" builds
        // ",DC=corp,DC=example,DC=com", and cutting the first character leaves
        // "DC=corp,DC=example,DC=com".
        string[] dcParts = ldapDomain.Split(".", StringSplitOptions.None);
        if ((dcParts != null) && dcParts.Count() > 0)
        {
            foreach (var part in dcParts)
            {
                searchBase += ",DC=" + part;
            }
            searchBase = searchBase[1..];
        }
        bool simplePsw = true;

        string args = string.Empty;
        string auth = "-x"; // simple bind(otherwise: -Y GSSAPI)
        string ldap = useSSL ? "ldaps" : "ldap";

        if (!ldapPassword.Empty() && !ldapLogin.Empty())
        {
            // A password made only of letters, digits and the listed symbols goes straight into
            // the ldapsearch arguments; any other character switches to the /bin/bash form below.
            // With an empty login or password the direct form is used.
            simplePsw = Regex.IsMatch(ldapPassword, "^[a-zA-Z0-9-_!@#$%^&*()><]*$");
        }
        string command = "ldapsearch";
        string ldapQuery = "";
        if (simplePsw)
        {
            command = "ldapsearch";

            ldapQuery = $" -H {ldap}://{ldapHost} {auth}{(ldapLogin.Empty() ? "" : " -D \"" + ldapLogin + "\"")}{(ldapPassword.Empty() ? "" : " -w \"" + ldapPassword + "\"")}";

            // -s sub searches the whole subtree, -l 15 is the server-side time limit in seconds,
            // -LLL prints plain LDIF without comments or version, and only Dn is requested for
            // organizationalUnit entries.
            args = ldapQuery + " -b \"" + searchBase + "\" -s sub -l 15 -L -LL -LLL \"(objectCategory=organizationalUnit)\" Dn";
        }
        else
        {
            // Here password, host, login and base are assigned to shell variables through
            // InSingleQuotes, and ldapsearch reads them as escaped double-quoted references inside
            // the bash -c string.
            command = "/bin/bash";

            string psw = ldapPassword.InSingleQuotes();
            string login = ldapLogin.Empty() ? "" : "lgn=" + ldapLogin.InSingleQuotes() + "; ";
            ldapQuery = $"pasw={psw}; hst={ldapHost.InSingleQuotes()}; {login}ldapsearch -H {ldap}://\\\"${{hst}}\\\" {auth}" + (ldapLogin.Empty() ? "" : " -D \\\"${lgn}\\\"") + " -w \\\"${pasw}\\\"";

            args = "bse=" + searchBase.InSingleQuotes() + "; " + ldapQuery + " -b \\\"${bse}\\\" -s sub -l 15 -L -LL -LLL \\\"(objectCategory=organizationalUnit)\\\" Dn; unset Psw";

            args = "-c \"" + args + "\"";
        }

        try
        {
            ProcessQuery processQuery = new(runAsync);
            // Only the latest error string from ProcessQuery is kept, and it becomes the returned
            // message.
            processQuery.ErrorNotify += (sender, eventArgs) =>
            {
                if (sender is string s)
                {
                    errorMessage = s;
                }
            };

            await processQuery.StartProcess("ldapsearch", command, args, timeoutSecInterval, true, (!CommonData.Production && simplePsw, true), ldapPassword, GetOU, s => CommonData.LogError("ldapsearch: " + s));
            System.Console.WriteLine($"ldapsearch: FOUND OU: {orgUnits.Count()}");
            if (orgUnits.Count() > 0)
            {
                foreach (var ou in orgUnits)
                {
                    // Must be set before the query because GetComp attaches computers to
                    // CurrentOU; clearing Comp stops attribute lines that arrive before the first
                    // dn from changing the previous unit's last computer.
                    CurrentOU = ou;
                    Comp = null;

                    if (!ProcessSettings.NoConsoleOutput)
                    {
                        System.Console.WriteLine("search computers ou " + ou.Name);
                    }
                    if (simplePsw)
                    {
                        // Reuses the connection part of ldapQuery with this unit's DN as the base,
                        // asking for computer entries with their dNSHostName, operatingSystem and
                        // ipHostNumber.
                        args = ldapQuery + " -b \"" + ou.Path + "\" -s sub -l 15 -L -LL -LLL \"(objectCategory=computer)\" Dn dNSHostName operatingSystem ipHostNumber";
                    }
                    else
                    {
                        args = "bse=" + ou.Path.InSingleQuotes() + "; " + ldapQuery + " -b \\\"${bse}\\\" -s sub -l 15 -L -LL -LLL \\\"(objectCategory=computer)\\\" Dn dNSHostName operatingSystem ipHostNumber";
                        args = "-c \"" + args + "\"";
                    }

                    await processQuery.StartProcess("ldapsearch", command, args, timeoutSecInterval, true, (!CommonData.Production && simplePsw, true), ldapPassword, GetComp, s => CommonData.LogError("ldapsearch: " + s));

                    if (ou.Computers != null)
                    {
                        idx = 0;
                        // Computers in this unit are numbered 1, 2, 3… in FullName order.
                        ou.Computers.OrderBy(comp=>comp.FullName).ToList().ForEach(comp => comp.Index = ++idx);
                    }
                }

                // A subtree search also returns a computer under every enclosing unit. Grouping by
                // FullName and removing the computer from units whose ouLevel is below the group's
                // maximum leaves it only where ouLevel is highest. For example, with levels 1 and
                // 3 only the level-3 unit keeps it, and units tied at the maximum all keep it.
                var computers = ouComputers.GroupBy(comp => comp.comp.FullName);
                foreach (var compGroup in computers)
                {
                    var maxLevel = compGroup.Max(comp => comp.ou.ouLevel);
                    foreach (var comp in compGroup.Where(c=>c.ou.ouLevel < maxLevel))
                    {
                        comp.ou.Computers?.Remove(comp.comp);
                    }
                }
                // Success requires at least one unit that still has computers.
                orgUnits.RemoveAll(ou => (ou.Computers?.Count ?? 0) == 0);
                success = orgUnits.Count > 0;
            }
        }
        catch (Exception ex)
        {
            // An exception stops the remaining queries; units gathered so far are still returned,
            // with success false.
            errorMessage = "Oh, " + ex.Message;
        }

        return (success, orgUnits, errorMessage);

    }

    #region Output process
    public void GetOU(string s)
    {
        if (!s.Empty())
        {
            var lines = s.SplitIntoLines().ToList();
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                // Each "dn:" line starts a new unit; ReadDn moves i past any continuation lines so
                // they are not examined again.
                if (line.StartsWith("dn:"))
                {
                    ADOU ou = new ADOU();
                    ou.Path = ReadDn(lines, ref i);
                    ou.Parse(ou.Path);
                    ou.Name = ou.ouName;
                    ou.Index = ++idx;
                    orgUnits.Add(ou);
                }
            }
        }
    }

    public void GetSchema(string s)
    {
        if (!s.Empty())
        {
            CommonData.LogInfo(s);
        }
    }

    public void GetComp(string s)
    {
        if (!ProcessSettings.NoConsoleOutput)
        {
            System.Console.WriteLine("GetComp for OU " + (CurrentOU?.Name??"EMPTY") +"   output: " + s);
        }
        // Output that arrives while no unit is current is ignored. Attribute lines before any dn
        // in this chunk update the Comp left over from earlier output of the same query.
        if (!s.Empty() && CurrentOU != null)
        {
            var lines = s.SplitIntoLines().ToList();
            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                if (line.StartsWith("dn:"))
                {
                    Comp = new ADComputer();
                    Comp.Path = ReadDn(lines, ref i);
                    Comp.Parse(Comp.Path);
                    // FullName starts as the name parsed from the DN and is replaced when a
                    // dNSHostName line follows.
                    Comp.FullName = Comp.ouName;
                    if (CurrentOU.Computers == null) CurrentOU.Computers = new List<ADComputer>();
                    CurrentOU.Computers.Add(Comp);
                    ouComputers.Add((Comp, CurrentOU));
                }
                if (line.StartsWith("dNSHostName:") && Comp != null) Comp.FullName = line.Substring("dNSHostName:".Length).TrimEnd();
                if (line.StartsWith("operatingSystem:") && Comp != null) Comp.OS = line.Substring("operatingSystem:".Length).TrimEnd();
                if (line.StartsWith("ipHostNumber:") && Comp != null) Comp.IP = line.Substring("ipHostNumber:".Length).TrimEnd();
            }

        }

    }

    // The DN of the line at i: wrapped continuation lines (leading space) are joined and a
    // base64 value ("dn:: ...") is decoded; i is left on the last line read.
    private static string ReadDn(List<string> lines, ref int i)
    {
        string dn = lines[i].Substring(3);
        while (i + 1 < lines.Count && lines[i + 1].StartsWith(" "))
        {
            dn += lines[++i].Substring(1);
        }
        // "dn: OU=A,DC=x" leaves " OU=A,DC=x" after Substring(3) and is trimmed; "dn:: <base64>"
        // leaves ": <base64>", which starts with ":" so the remainder is decoded from base64 as
        // UTF-8.
        return dn.StartsWith(":") ? System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(dn.Substring(1).Trim())) : dn.Trim();
    }

    #endregion

}
