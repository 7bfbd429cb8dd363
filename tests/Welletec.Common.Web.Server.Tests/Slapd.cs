using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace Welletec.Common.Web.Server.Tests;

/// <summary>
/// A throwaway OpenLDAP server (Debian's slapd) on 127.0.0.1 and a free port: the domain corp.local
/// with the bind account cn=admin,dc=corp,dc=local (password "secret") and one person per given uid.
/// </summary>
public sealed class Slapd : IDisposable
{
    public const string Domain = "corp.local";
    public const string Account = "cn=admin,dc=corp,dc=local";
    public const string Password = "secret";
    private readonly Process _Process;
    private readonly string _Folder = Directory.CreateTempSubdirectory("welletec_003_slapd_").FullName;

    public Slapd(params string[] uids)
    {
        Directory.CreateDirectory(Path.Combine(_Folder, "db"));
        File.WriteAllText(Path.Combine(_Folder, "slapd.conf"), $"""
            include /etc/ldap/schema/core.schema
            include /etc/ldap/schema/cosine.schema
            include /etc/ldap/schema/inetorgperson.schema
            pidfile {_Folder}/slapd.pid
            database ldif
            directory {_Folder}/db
            suffix "dc=corp,dc=local"
            rootdn "{Account}"
            rootpw {Password}
            """);
        File.WriteAllText(Path.Combine(_Folder, "data.ldif"), "dn: dc=corp,dc=local\nobjectClass: dcObject\nobjectClass: organization\no: corp\ndc: corp\n\n"
            + string.Concat(uids.Select(uid => $"dn: uid={uid},dc=corp,dc=local\nobjectClass: inetOrgPerson\nuid: {uid}\ncn: {uid}\ngivenName: {uid}\nsn: {uid}ov\n\n")));
        Run("/usr/sbin/slapadd", $"-f {_Folder}/slapd.conf -l {_Folder}/data.ldif").WaitForExit();

        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // -d keeps slapd in the foreground, so the test owns (and ends) the process.
        _Process = Run("/usr/sbin/slapd", $"-f {_Folder}/slapd.conf -h ldap://127.0.0.1:{Port}/ -d 0");
        for (var attempt = 0; ; attempt++)
        {
            try { using var client = new TcpClient("127.0.0.1", Port); break; }
            catch (SocketException) when (attempt < 50 && !_Process.HasExited) { Thread.Sleep(100); }
        }
    }

    public int Port { get; }

    private static Process Run(string file, string arguments) =>
        Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardError = true, RedirectStandardOutput = true })!;

    public void Dispose()
    {
        _Process.Kill();
        _Process.WaitForExit();
        Directory.Delete(_Folder, true);
    }
}
