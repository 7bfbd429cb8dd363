namespace Welletec.Polynom.Web.Env;

/// <summary>
/// Path helpers of the web server.
/// </summary>
public static class PathTools
{
    /// <summary>
    /// Returns the path; with create set, the directory is created when absent.
    /// </summary>
    public static string EnsureDirectory(this string path, bool create = true) =>
        Common.Environment.EnsureDirectory(path, create);
}
