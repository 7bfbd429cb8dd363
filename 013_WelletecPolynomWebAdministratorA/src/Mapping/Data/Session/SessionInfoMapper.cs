/*
 * Extension methods that copy an engine `SessionInfo` into the API's `ISessionInfo` response
 * model. A null source leaves the destination unchanged.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;
using Welletec.Polynom.Web.Administrator.Api.Interfaces.Data.Session;

namespace Welletec.Polynom.Web.Administrator.Api.Mapping.Data.Session
{
    public static class SessionInfoMapper
    {
        public static void Map(this ISessionInfo dest, SessionInfo? source)
        {
            if (source == null)
            {
                return;
            }

            dest.Id = source.Id;
            // Both enum casts go by numeric value, so the engine and API enums must keep matching
            // underlying values.
            dest.State = (Enums.SessionState)source.State;
            dest.IsWrite = source.IsWrite;
            dest.ActiveTime = source.ActiveTime;
            dest.ConcurrencyMode = (Enums.ConcurrencyMode)source.ConcurrencyMode;
            dest.IsAdministrator = source.IsAdministrator;
            // `LockTime` is not copied from the source; it is stamped with the local time at which
            // mapping runs.
            dest.LockTime = DateTime.Now;
            dest.MachineName = source.MachineName;
            dest.ProcessName = source.ProcessName;
            dest.StartTime = source.StartTime;
            dest.UserName = source.UserName;
            dest.IsExclusiveMode = source.IsExclusiveMode;
            dest.LastUpdateTime = source.LastUpdateTime;
        }

        /// <summary>
        /// Builds a new `Models.Responses.Session.SessionInfo` and fills it through `Map`.
        /// </summary>
        public static ISessionInfo ToSessionInfoDto(this SessionInfo source)
        {
            var target = new Models.Responses.Session.SessionInfo();
            target.Map(source);
            return target;
        }
    }
}
