namespace Welletec.Polynom.Api
{
    public enum Applicability
    {
        Forbidden = 0,
        PartiallyAllowed = 1,
        Allowed = 2
    }
}
