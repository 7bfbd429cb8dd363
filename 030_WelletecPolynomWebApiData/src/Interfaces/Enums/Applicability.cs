namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums;

public enum Applicability
{
    Forbidden = 0,
    PartiallyAllowed = 1,
    Allowed = 2
}
