using Welletec.Polynom.Tools.Log;

namespace Welletec.Polynom.Api.Clients
{
    /// <summary>Writes client-side warnings and errors to the log, tagged with the session id.</summary>
    internal static class GlobalClientData
    {
        public static void LogError(Exception exception, Guid? sessionId = null)
        {
            if (exception == null)
                return;
            if (sessionId is { } id && id != Guid.Empty)
                Logger.Current?.Error("Session {0}: {1}", id, exception);
            else
                Logger.Current?.Error(exception);
        }

        public static void LogWarn(string message, Guid? sessionId = null)
        {
            if (sessionId is { } id && id != Guid.Empty)
                Logger.Current?.Warn("Session {0}: {1}", id, message);
            else
                Logger.Current?.Warn(message);
        }
    }
}
