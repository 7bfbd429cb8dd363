/*
 * Property definition for colors; adds no members to PropertyDefinition.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public class ColorPropertyDefinition : PropertyDefinition
{
}
