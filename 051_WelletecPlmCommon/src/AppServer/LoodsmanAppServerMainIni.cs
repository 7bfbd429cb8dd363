/*
 * Wraps an INI file of server settings and exposes access to three sections: server options, local
 * names and log options. The constructor fixes the file location once, and every getter and setter
 * then goes through the same IniFile instance.
 */
using System.Runtime.InteropServices;

namespace Welletec.Plm.Common.AppServer;

public class LoodsmanAppServerMainIni
{
    public const string DefaultFileName = "LoodsmanAppServerMain.ini";

    private const string ServerOptionsSection = "ServerOptions";
    private const string LocalNamesSection = "LocalNames";
    private const string LogOptionsSection = "LogOptions";

    private readonly IniFile _ini;

    public string FileName => _ini.FileName;

    /// <summary>
    /// A non-null filename replaces the whole default path. Otherwise the default file name is
    /// taken from the application base directory on Windows and from a fixed system directory on
    /// other platforms.
    /// </summary>
    public LoodsmanAppServerMainIni(string filename = null)
    {
        var iniDir = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? AppContext.BaseDirectory
            : "/etc/welletec/loodsman/app-server";
        _ini = new IniFile(filename ?? Path.Combine(iniDir, DefaultFileName));
    }

    public string TnsAdmin => GetServerProperty("TNS_ADMIN");

    public string GetLocalNamesValue(string key, string defaultValue = "") =>
        _ini.GetValue(LocalNamesSection, key, defaultValue);

    /// <summary>
    /// Unlike the other getters, this one lets the caller pick no default: it passes the empty
    /// string as the default.
    /// </summary>
    public string GetServerProperty(string name) =>
        _ini.GetValue(ServerOptionsSection, name, "");

    public void SetServerProperty(string name, string value) =>
        _ini.SetValue(ServerOptionsSection, name, value);

    public string GetLogOption(string name, string defaultValue = "") => _ini.GetValue(LogOptionsSection, name, defaultValue);

    public Dictionary<string, string> GetServerOptions() => _ini.GetSection(ServerOptionsSection);
}
