using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;

public class EnumStringPropertyDefinition : EnumPropertyDefinition, IEnumStringPropertyDefinition
{
    public new List<IEnumStringItem> Items { get; set; } = new();
}
