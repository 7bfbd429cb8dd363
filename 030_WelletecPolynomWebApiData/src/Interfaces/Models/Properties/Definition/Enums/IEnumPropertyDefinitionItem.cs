namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

/// <summary>
/// Named by the data service interfaces; no model of it stands in the tree.
/// </summary>
public interface IEnumPropertyDefinitionItem
{
}
