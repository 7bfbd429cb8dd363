using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class PropertyDefinitionUsage : IPropertyDefinitionUsage
{
    public List<IContract> Contracts { get; set; } = new();
    public bool HasValues { get; set; }
}
