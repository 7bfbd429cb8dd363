/*
 * A table property definition. It also acts as a contract reference and holds a list of column
 * definitions, kept in list order, each with its own type and uniqueness flag.
 * TablePropertyDefinition is the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TablePropertyDefinition))]
public interface ITablePropertyDefinition : IPropertyDefinition, IContractRef
{
    List<ITablePropertyDefinitionColumn> Columns { get; set; }
}
