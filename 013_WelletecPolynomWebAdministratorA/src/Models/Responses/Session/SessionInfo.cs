/*
 * Describes one session as settable properties with defaults for a record that has not been filled
 * in. A new instance gets a random Id, "Unknown" as the process name, the current machine name and
 * an empty user name. All four timestamps take local time, each read separately during
 * construction, so they can differ by a few ticks. State and ConcurrencyMode start at the enum
 * value zero, and the three flags start false.
 */
using System;
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Session
{
    public class SessionInfo : ISessionInfo
    {
        /// <inheritdoc/>
        public Guid Id { get; set; } = Guid.NewGuid();

        /// <inheritdoc/>
        public string ProcessName { get; set; } = "Unknown";

        /// <inheritdoc/>
        public string MachineName { get; set; } = Environment.MachineName;

        /// <inheritdoc/>
        public string UserName { get; set; } = string.Empty;

        /// <inheritdoc/>
        public DateTime StartTime { get; set; } = DateTime.Now;

        /// <inheritdoc/>
        public DateTime ActiveTime { get; set; } = DateTime.Now;

        /// <inheritdoc/>
        public DateTime LastUpdateTime { get; set; } = DateTime.Now;

        /// <inheritdoc/>
        public DateTime LockTime { get; set; } = DateTime.Now;

        /// <inheritdoc/>
        public SessionState State { get; set; }

        /// <inheritdoc/>
        public ConcurrencyMode ConcurrencyMode { get; set; }

        /// <inheritdoc/>
        public bool IsExclusiveMode { get; set; }

        /// <inheritdoc/>
        public bool IsWrite { get; set; }

        /// <inheritdoc/>
        public bool IsAdministrator { get; set; }
    }
}
