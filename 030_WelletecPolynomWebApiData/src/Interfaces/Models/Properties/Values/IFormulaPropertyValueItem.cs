/*
 * Ties a property value to formula data. PropertyFormulaInfo holds the IPropertyFormulaInfo, while
 * Contract and Definition give identifiable references to where it belongs. All three may be null,
 * and FormulaPropertyValueItem is the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Models.Formulas;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(FormulaPropertyValueItem))]
public interface IFormulaPropertyValueItem
{
    IPropertyFormulaInfo? PropertyFormulaInfo { get; set; }

    IIdentifiableObject? Contract { get; set; }
    IIdentifiableObject? Definition { get; set; }
}
