/*
 * Ordered from Forbidden (0) to Allowed (2). ApplicableObject defaults to Allowed.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Base;

public enum Applicability
{
    Forbidden = 0,
    PartiallyAllowed = 1,
    Allowed = 2
}
