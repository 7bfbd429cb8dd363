using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Base;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;

public class EnumPropertyDefinition : PropertyDefinition, IEnumPropertyDefinition
{
    public List<IEnumPropertyDefinitionItem> Items { get; set; } = new();
}
