/*
 * Sort order. None (0) is the default, followed by Asc (1) and Desc (2).
 */
namespace Welletec.Polynom.Web.Api.Data.TableViewGroup;

public enum OrderType
{
    None,

    Asc,

    Desc
}
