/*
 * References a value, its contract and its definition as nullable identifiable references, plus an
 * optional EvaluationMode. When EvaluationMode is null, no mode is specified. PropertyValueItem is
 * the registered JSON contract.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Enums;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(PropertyValueItem))]
public interface IPropertyValueItem
{
    IIdentifiableObject? Value { get; set; }

    IIdentifiableObject? Contract { get; set; }
    IIdentifiableObject? Definition { get; set; }

    EvaluationMode? EvaluationMode { get; set; }
}
