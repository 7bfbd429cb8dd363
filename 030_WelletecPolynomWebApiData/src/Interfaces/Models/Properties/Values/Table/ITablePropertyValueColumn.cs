/*
 * Describes one column of a table value: the value that owns it, the definition column it comes
 * from, its data type, display width, measure unit and formula reference.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition.Table;
using Welletec.Polynom.Web.Api.Data.Models;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values.Table;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values.Table;
[JsonDerivedType(typeof(TablePropertyValueColumn))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface ITablePropertyValueColumn : IAccessControlObject, IHaveName
{
    IIdentifiableObject? OwnerValue { get; set; }
    /// <summary>
    /// Links the column back to the column declared on the table property definition; nullable, so
    /// a value column can exist without that link.
    /// </summary>
    ITablePropertyDefinitionColumn? TablePropertyDefinitionColumn { get; set; }
    PropertyType Type { get; set; }
    int Width { get; set; }
    IIdentifiableObject? MeasureUnit { get; set; }
    IIdentifiableObject? Formula { get; set; }
    /// <summary>
    /// Kept as a flag separate from Formula; the nullable Formula reference alone does not record
    /// this state.
    /// </summary>
    bool IsFormulaOverriddenByNull { get; set; }
}
