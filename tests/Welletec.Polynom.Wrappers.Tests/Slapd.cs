using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary>
/// A throwaway OpenLDAP server (Debian's slapd) on 127.0.0.1 and a free port, with the directory
/// attributes an Active Directory answers the domain check with (root DSE defaultNamingContext,
/// objectCategory, sAMAccountName, userPrincipalName) and one account per given name.
/// </summary>
public sealed class Slapd : IDisposable
{
    private const string Suffix = "dc=corp,dc=local";
    private readonly Process _process;

    public Slapd(params string[] accounts)
    {
        Folder = Directory.CreateTempSubdirectory("welletec_slapd_").FullName;
        Directory.CreateDirectory(Path.Combine(Folder, "db"));
        File.WriteAllText(Path.Combine(Folder, "ad.schema"), """
            attributetype ( 1.2.840.113556.1.4.221 NAME 'sAMAccountName' EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
            attributetype ( 1.2.840.113556.1.4.656 NAME 'userPrincipalName' EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
            attributetype ( 1.2.840.113556.1.4.782 NAME 'objectCategory' EQUALITY caseIgnoreMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.15 SINGLE-VALUE )
            attributetype ( 1.3.6.1.4.1.99999.1 NAME 'defaultNamingContext' EQUALITY distinguishedNameMatch SYNTAX 1.3.6.1.4.1.1466.115.121.1.12 SINGLE-VALUE )
            objectclass ( 1.2.840.113556.1.5.9 NAME 'user' SUP top AUXILIARY MAY ( sAMAccountName $ userPrincipalName $ objectCategory ) )
            """);
        File.WriteAllText(Path.Combine(Folder, "root.ldif"), $"dn:\ndefaultNamingContext: {Suffix}\n");
        File.WriteAllText(Path.Combine(Folder, "slapd.conf"), $"""
            include /etc/ldap/schema/core.schema
            include {Folder}/ad.schema
            pidfile {Folder}/slapd.pid
            argsfile {Folder}/slapd.args
            rootDSE {Folder}/root.ldif
            database ldif
            directory {Folder}/db
            suffix "{Suffix}"
            """);
        File.WriteAllText(Path.Combine(Folder, "data.ldif"), $"dn: {Suffix}\nobjectClass: dcObject\nobjectClass: organization\no: corp\ndc: corp\n\n"
            + string.Concat(accounts.Select(name =>
                $"dn: cn={name},{Suffix}\nobjectClass: person\nobjectClass: user\ncn: {name}\nsn: {name}\nsAMAccountName: {name}\nuserPrincipalName: {name}@corp.local\nobjectCategory: person\n\n")));
        Run("/usr/sbin/slapadd", $"-f {Folder}/slapd.conf -l {Folder}/data.ldif").WaitForExit();

        Port = FreePort();
        // -d keeps slapd in the foreground, so the test owns (and ends) the process.
        _process = Run("/usr/sbin/slapd", $"-f {Folder}/slapd.conf -h ldap://127.0.0.1:{Port}/ -d 0");
        for (var attempt = 0; ; attempt++)
        {
            try { using var client = new TcpClient("127.0.0.1", Port); break; }
            catch (SocketException) when (attempt < 50 && !_process.HasExited) { Thread.Sleep(100); }
        }
    }

    public string Folder { get; }

    public int Port { get; }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    private static Process Run(string file, string arguments) =>
        Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardError = true, RedirectStandardOutput = true })!;

    public void Dispose()
    {
        _process.Kill();
        _process.WaitForExit();
        Directory.Delete(Folder, true);
    }
}
