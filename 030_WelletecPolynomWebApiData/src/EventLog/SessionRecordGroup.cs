/*
 * A timed group of records for one session, adding an icon, a session result, the user and the
 * machine and module names to the inherited opening and closing times; User and both names start
 * null.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Security;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class SessionRecordGroup : TimedRecordGroup, IHaveIcon
{
    public int IconCode { get; set; }

    public int IconColor { get; set; }

    public SessionRecordGroupResult SessionResult { get; set; }

    public User User { get; set; } = null!;

    public string MachineName { get; set; } = null!;

    public string ModuleName { get; set; } = null!;
}
