/*
 * Shape of one session as returned to clients: its identity and state, its concurrency mode, the
 * process, machine and user behind it, its timestamps, and its mode flags.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Administrator.Api.Enums;
using Welletec.Polynom.Web.Administrator.Api.Models.Responses.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session
{
    /// <summary>
    /// SessionInfo is the known concrete type; any other implementation is serialized with only
    /// this interface's members instead of failing.
    /// </summary>
    [JsonDerivedType(typeof(SessionInfo))]
    [JsonPolymorphic(UnknownDerivedTypeHandling =  JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
    public interface ISessionInfo
    {
        public Guid Id {get; set;}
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
