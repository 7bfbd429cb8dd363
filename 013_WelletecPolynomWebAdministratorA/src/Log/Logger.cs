namespace Welletec.Polynom.Web.Log;

/// <summary>
/// Log of the web server's helpers: writes to the platform log (<see cref="Welletec.Polynom.Tools.Log.Logger"/>).
/// </summary>
public static class Logger
{
    public static void LogError(Exception exception) => Tools.Log.Logger.Current.Error(exception);
}
