/*
 * Role an end plays in a link definition; Part is zero.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum RoleInLinkDefinition
    {
        Part = 0,
        Whole,
        Equal,
    }
}
