using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

/// <summary>
/// A property definition whose values are rows of simple items.
/// </summary>
public interface ISimpleRowPropertyDefinition : IPropertyDefinition
{
}
