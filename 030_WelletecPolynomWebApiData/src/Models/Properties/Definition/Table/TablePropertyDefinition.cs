using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Table;

public class TablePropertyDefinition : PropertyDefinition, ITablePropertyDefinition
{
    public List<ITablePropertyDefinitionColumn> Columns { get; set; } = new();
    public List<IContractPropertySourceRef> Properties { get; set; } = new();
    public bool CanUnassign { get; set; }
    public INamedObject? SuperConcept { get; set; }
    public bool OwnPropertyValues { get; set; }
    public string? AbsoluteCode { get; set; }
    public string? Code { get; set; }
    public string? Description { get; set; }
}
