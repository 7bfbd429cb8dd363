/*
 * Sort order for a query; the default zero value is None.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum OrderType
    {
        None,
        Asc,
        Desc
    }
}
