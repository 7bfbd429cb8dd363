/*
 * Concrete session record with settable properties. Until assigned, State and ConcurrencyMode hold
 * their zero members, Active and None, and the DateTime fields hold DateTime.MinValue.
 */
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Models.Responses.Session
{
    public class SessionInfo : ISessionInfo
    {
        public Guid Id {get; set;}
        /// <summary>
        /// Written to JSON as its name, for example "Disconnected", through the enum's string
        /// converter.
        /// </summary>
        public SessionState State {get; set;}
        public ConcurrencyMode ConcurrencyMode {get; set;}
        public string? ProcessName {get; set;}
        public string? MachineName {get; set;}
        public string? UserName {get; set;}
        public DateTime StartTime {get; set;}
        public DateTime ActiveTime {get; set;}
        public DateTime LastUpdateTime {get; set;}
        public DateTime LockTime {get; set;}
        public bool IsExclusiveMode {get; set;}
        public bool IsWrite {get; set;}
        public bool IsAdministrator {get; set;}
    }
}
