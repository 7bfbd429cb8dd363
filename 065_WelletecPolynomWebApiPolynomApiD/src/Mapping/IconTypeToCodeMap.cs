/*
 * Declares an empty class with no members, state or behaviour.
 */
namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Mapping
{
    public class IconTypeToCodeMap
    {
    }
}
