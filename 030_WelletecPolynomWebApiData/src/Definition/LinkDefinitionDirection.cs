/*
 * Link definition direction. None is 0 and therefore the default.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public enum LinkDefinitionDirection
{
    None = 0,
    Equal = 1,
    Forward = 2,
    Backward = 3
}
