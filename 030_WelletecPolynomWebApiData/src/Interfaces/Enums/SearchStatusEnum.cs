/*
 * Search state: none, preparing, ready or failed; None is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum SearchStatusEnum
    {
        None,
        Prepare,
        Ready,
        Fail
    }
}
