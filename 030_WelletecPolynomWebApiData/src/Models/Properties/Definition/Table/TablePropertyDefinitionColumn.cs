using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;

namespace Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Table;

public class TablePropertyDefinitionColumn : ContractPropertySourceRef, ITablePropertyDefinitionColumn
{
    public PropertyType Type { get; set; }
    public bool IsUniqueInTable { get; set; }
    public IIdentifiableObject? TablePropertyDefinition { get; set; }
}
