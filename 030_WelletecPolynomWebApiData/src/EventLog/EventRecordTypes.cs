/*
 * Byte-sized record kind, where 0 is an event and 1 is an error.
 */
namespace Welletec.Polynom.Web.Api.Data.EventLog;

public enum EventRecordTypes : byte
{
    Event = 0,
    Error = 1
}
