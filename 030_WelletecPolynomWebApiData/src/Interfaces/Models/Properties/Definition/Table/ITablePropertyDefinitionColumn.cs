/*
 * Describes one table column. It refers to a contract property source, fixes the PropertyType of
 * its cells and flags whether its values must be unique within the table.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(TablePropertyDefinitionColumn))]
public interface ITablePropertyDefinitionColumn : IContractPropertySourceRef
{
    PropertyType Type { get; set; }
    bool IsUniqueInTable { get; set; }
    /// <summary>
    /// The owning table is held as an IIdentifiableObject reference rather than as
    /// ITablePropertyDefinition. A serialized column therefore does not embed its table's Columns
    /// list a second time.
    /// </summary>
    IIdentifiableObject? TablePropertyDefinition { get; set; }
}
