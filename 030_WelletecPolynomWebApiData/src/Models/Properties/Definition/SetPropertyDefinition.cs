using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class SetPropertyDefinition : PropertyDefinition, ISetPropertyDefinition
{
    public List<ISetPropertyDefinitionItem> Items { get; set; } = new();
}
