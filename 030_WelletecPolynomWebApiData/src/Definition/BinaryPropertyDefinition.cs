/*
 * Property definition for binary data; adds no members to PropertyDefinition.
 */
namespace Welletec.Polynom.Web.Api.Data.Definition;

public class BinaryPropertyDefinition : PropertyDefinition
{
}
