/*
 * Request lifecycle states, numbered explicitly from Pending as 0 to Expired.
 */
namespace Welletec.GARVANEX.DCTX;
public enum RequestStatus
{
    Pending = 0,
    Executing = 1,
    Completed = 2,
    Cancelled = 3,
    Expired = 4
}
