/*
 * Links a value to another property. LinkedProperty references that property, and Contract and
 * Definition identify the owning contract and definition. All three are nullable identifiable
 * references.
 */
using Welletec.Polynom.Web.Api.Data.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Models.Properties.Values;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Values;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(LinkedPropertyValueItem))]
public interface ILinkedPropertyValueItem
{
    IIdentifiableObject? LinkedProperty { get; set; }

    IIdentifiableObject? Contract { get; set; }
    IIdentifiableObject? Definition { get; set; }
}
