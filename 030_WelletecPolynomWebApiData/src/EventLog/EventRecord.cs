/*
 * One logged event with its message, type, timestamp, icon, user, result and optional logged and
 * referenced objects. User and Message are declared non-nullable but start null, so whoever builds
 * a record must assign them.
 */
#region using

using System;
using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;
using Welletec.Polynom.Web.Api.Data.Security;

#endregion

namespace Welletec.Polynom.Web.Api.Data.EventLog;

public class EventRecord : NamedObject, IHaveIcon
{
    public int IconCode { get; set; }

    public int IconColor { get; set; }

    public string Message { get; set; } = null!;

    public EventRecordTypes Type { get; set; }

    public DateTime DateTime { get; set; }

    public LoggedObject? LoggedObject { get; set; }

    public LoggedObject? Reference { get; set; }

    public User User { get; set; } = null!;

    public TransactionRecordGroupResult Result { get; set; }
}
