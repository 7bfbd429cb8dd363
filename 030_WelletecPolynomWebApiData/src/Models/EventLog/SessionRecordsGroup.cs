/*
 * Time-bounded group of event records for one session, adding machine and module names, a session
 * result and the user to the opening and closing times of TimedRecordsGroup.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.EventLog;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;
namespace Welletec.Polynom.Web.Api.Data.Models.EventLog
{
    public class SessionRecordsGroup : TimedRecordsGroup, ISessionRecordsGroup
    {
        /// <summary>
        /// Hides TimedRecordsGroup.DefaultObject, so the returned object carries these session
        /// fields as well.
        /// </summary>
        public new static ISessionRecordsGroup DefaultObject => new SessionRecordsGroup();

        #region IHaveIcon

        public int IconCode { get; set; }

        public int? IconColor { get; set; }

        #endregion

        #region ISessionRecordsGroup

        /// <summary>
        /// Starts empty rather than null, as does ModuleName below.
        /// </summary>
        public string MachineName { get; set; } = string.Empty;

        public string ModuleName { get; set; } = string.Empty;

        /// <summary>
        /// Uses the session result type, which differs from the transaction result type used by the
        /// transaction groups.
        /// </summary>
        public SessionRecordsGroupResult SessionResult { get; set; } 

        public IUser? User { get; set; }

        #endregion
    }
}
