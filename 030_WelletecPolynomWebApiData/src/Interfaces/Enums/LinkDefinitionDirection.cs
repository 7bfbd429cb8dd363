/*
 * Direction of a link definition; the default zero value is None.
 */
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Enums
{
    public enum LinkDefinitionDirection
    {
        None,
        Equal,
        Forward,
        Backward,
    }
}
