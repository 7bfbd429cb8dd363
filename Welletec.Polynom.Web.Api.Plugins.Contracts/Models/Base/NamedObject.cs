using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Plugins.Contracts.Models.Base;

public class NamedObject : IdentifiableObject, INamedObject
{
    [JsonPropertyOrder(int.MinValue)]
    public string Name { get; set; } = string.Empty;
}
