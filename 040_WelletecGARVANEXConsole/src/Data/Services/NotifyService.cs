/*
 * Keeps this session's notifications in memory, logs each one, and raises an event for those
 * marked to be sent. AddNotify builds a Notify, appends it to Notifies under a lock on that list,
 * logs it and may raise the event. DeleteNotify removes an item under the same lock. Notify holds
 * one notification and maps its severity to a MudBlazor icon and colour.
 */
using Welletec.GARVANEX.PGSQL;
using Microsoft.Extensions.Logging;
using Welletec.GARVANEX.Common;
using System.Collections.Concurrent;
using static Welletec.GARVANEX.Common.CommonData;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Console.Data.Services
{
    public class NotifyService
    {
        private readonly WorkSpace workSpace;
        private readonly ILogger logger;
        private readonly DBE dbe;
        ConcurrentDictionary<string, bool> UserMail = new ConcurrentDictionary<string, bool>();

        public NotifyService(WorkSpace _workSpace, DBE _dbe, ILoggerFactory loggerFactory)
        {
            workSpace = _workSpace;
            dbe = _dbe;
            logger = loggerFactory.CreateLogger<NotifyService>();
        }

        public void Add(string msg, LogLevel level, string sourceUser, string targetUser)
        {
        }

        /// <summary>Raised with the new Notify as sender when a notification is added with send set.</summary>
        public event EventHandler? Notify;

        /// <summary>Notifications of this session, oldest first.</summary>
        public List<Services.Notify> Notifies { get; } = new();

        /// <summary>
        /// sourceUser and targetUser appear only in the log line, and Level is left at its default.
        /// </summary>
        public void AddNotify(string source, string message, MudBlazor.Severity severity, bool send, bool mail, string sourceUser, string targetUser)
        {
            var n = new Services.Notify { Source = source, Message = message, Severity = severity, NotifyTime = DateTime.Now, Mail = mail };
            // List<T> is not thread-safe, so adds and removes lock the list itself.
            lock (Notifies) Notifies.Add(n);
            logger.LogInformation($"Notify {source} [{sourceUser} -> {targetUser}]: {message}");
            // The event fires after the lock is released, with the new Notify as sender and
            // EventArgs.Empty as arguments.
            if (send) Notify?.Invoke(n, EventArgs.Empty);
        }

        public void DeleteNotify(Services.Notify notify)
        {
            // Notify does not override Equals, so only the same instance is removed. A notify that
            // is not in the list leaves it unchanged.
            lock (Notifies) Notifies.Remove(notify);
        }
    }

    public class Notify
    {
        public string Message { get; set; } = string.Empty;
        public LogLevel Level { get; set; }
        public bool Read { get; set; }
        public DateTime NotifyTime { get; set; }
        public bool Mail { get; set; }
        public string Source { get; set; } = string.Empty;
        public MudBlazor.Severity Severity { get; set; } = MudBlazor.Severity.Normal;

        /// <summary>
        /// Error, Warning and Success each get their own icon. Any other severity, such as Normal,
        /// falls back to the Info icon.
        /// </summary>
        public string GetIcon() => Severity switch
        {
            MudBlazor.Severity.Error => MudBlazor.Icons.Material.Filled.Error,
            MudBlazor.Severity.Warning => MudBlazor.Icons.Material.Filled.Warning,
            MudBlazor.Severity.Success => MudBlazor.Icons.Material.Filled.CheckCircle,
            _ => MudBlazor.Icons.Material.Filled.Info
        };

        /// <summary>
        /// Uses the same mapping as GetIcon. For example, the default Normal severity gives
        /// Color.Info.
        /// </summary>
        public MudBlazor.Color GetIconColor() => Severity switch
        {
            MudBlazor.Severity.Error => MudBlazor.Color.Error,
            MudBlazor.Severity.Warning => MudBlazor.Color.Warning,
            MudBlazor.Severity.Success => MudBlazor.Color.Success,
            _ => MudBlazor.Color.Info
        };

        public Notify()
        {
        }
    }
}
