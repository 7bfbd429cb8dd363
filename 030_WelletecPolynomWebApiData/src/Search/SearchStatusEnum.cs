/*
 * Search status with implicit values 0–3. None is the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Search;

public enum SearchStatusEnum
{
    None,

    Prepare,

    Ready,

    Fail
}
