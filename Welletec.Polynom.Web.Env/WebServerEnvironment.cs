using System.Reflection;

namespace Welletec.Polynom.Web.Env;

/// <summary>
/// Paths, versions and mode of the Polynom web server. Paths lie under the platform data folder
/// (<see cref="Welletec.Polynom.Common.Environment.DataPath"/>) unless a host sets them.
/// </summary>
public static class WebServerEnvironment
{
    private static string _webDataPath;

    /// <summary>Folder of the web server's own data.</summary>
    public static string WebDataPath
    {
        get => _webDataPath ??= Path.Combine(Common.Environment.DataPath, "Web");
        set => _webDataPath = value;
    }

    /// <summary>Folder of the sign-in data (user/token databases, keys, registration password).</summary>
    public static string AuthDataPath => Path.Combine(WebDataPath, "Auth");

    /// <summary>Folder of the installed part libraries.</summary>
    public static string PartLibPath => Path.Combine(WebDataPath, "PartLib");

    /// <summary>The part library archive shipped with the web server.</summary>
    public static string PartLibArchivePath => Path.Combine(AppContext.BaseDirectory, "PartLib.zip");

    /// <summary>True when the web server runs the Polynom platform in-process as a library.</summary>
    public static bool IsPolynomLibrary
    {
        get => Common.Environment.PolynomIsLibrary;
        set => Common.Environment.PolynomIsLibrary = value;
    }

    /// <summary>Identifier of the product.</summary>
    public static string ProductId { get; set; } = "6c1e4f0a-5d2b-4c8e-9a57-3f2d8b7e1a40";

    /// <summary>Version of the web server build.</summary>
    public static string BuildVersion =>
        (Assembly.GetEntryAssembly() ?? typeof(WebServerEnvironment).Assembly).GetName().Version?.ToString() ?? "1.0.0.0";

    /// <summary>Version of the product.</summary>
    public static string ProductVersion =>
        (Assembly.GetEntryAssembly() ?? typeof(WebServerEnvironment).Assembly)
            .GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? BuildVersion;

    /// <summary>Storage schema version the platform works with.</summary>
    public static Version StorageVersion => Common.Environment.StorageVersion;

    /// <summary>Version of the Polynom platform (application server API).</summary>
    public static string PolynomApiVersion => Common.Environment.BuildVersion;
}
