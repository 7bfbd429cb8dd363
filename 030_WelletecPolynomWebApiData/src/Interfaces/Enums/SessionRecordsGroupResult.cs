/*
 * Outcome of a session record group, stored as an unsigned int.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum SessionRecordsGroupResult : uint
    {
        Opened = 0,
        Closed,
        Failed
    }
}
