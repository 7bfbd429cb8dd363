/*
 * How filter text is matched; the default zero value is StartWith.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum FilterMode
    {
        StartWith,
        Contains,
        MatchText,
    }
}
