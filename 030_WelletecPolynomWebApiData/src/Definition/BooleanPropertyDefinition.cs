/*
 * Property definition for booleans; adds no members to PropertyDefinition.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public class BooleanPropertyDefinition : PropertyDefinition
{
}
