using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Enums;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Enums;

public class EnumIntPropertyDefinition : EnumPropertyDefinition, IEnumIntPropertyDefinition
{
    public new List<IEnumIntItem> Items { get; set; } = new();
}
