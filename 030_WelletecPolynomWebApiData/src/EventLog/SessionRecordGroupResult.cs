/*
 * Session record group outcome stored as uint. Opened is 0 and therefore the default.
 */
namespace Welletec.Polynom.Web.Api.Data.EventLog;

public enum SessionRecordGroupResult : uint
{
    Opened = 0,
    Closed = 1,
    Failed = 2
}
