using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Classification;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition;

public class PropertyDefinition : PropertyDefinitionBase, IPropertyDefinition
{
    public IIdentifiableObject OwnerGroup { get; set; }
    public IIdentifiableObject DefaultPropertyValue { get; set; }
    public IIdentifiableObject OwnerBaseGroup { get; set; }
    public string? Id { get; set; }
    public bool WriteAccess { get; set; }
    public bool IsSystemObject { get; set; }
}
