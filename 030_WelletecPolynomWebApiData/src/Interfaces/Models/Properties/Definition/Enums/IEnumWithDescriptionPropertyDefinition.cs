namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

/// <summary>
/// An enumeration property definition whose items carry descriptions.
/// </summary>
public interface IEnumWithDescriptionPropertyDefinition : IEnumPropertyDefinition
{
}
