/*
 * Kind of log record stored as one byte: event or error.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum EventRecordTypes : byte
    {
        Event = 0,

        Error = 1
    }
}
