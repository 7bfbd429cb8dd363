/*
 * Describes a contract's reference to one property source. It combines name, id and absolute code
 * with the referenced source, a default measure unit, a default value, an appointed formula and
 * the owning contract.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(ContractPropertySourceRef))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IContractPropertySourceRef : IContractPropertySourceBase, IHaveName, IHaveId, IHaveAbsoluteCode
{
    IPropertySourceRef? PropertySource { get; set; }
    IIdentifiableObject? DefaultMeasureUnit { get; set; }
    IIdentifiableObject? DefaultPropertyValue { get; set; }
    /// <summary>
    /// Formula and owning contract are named references, while the default unit and default value
    /// are only identifiable references.
    /// </summary>
    INamedObject? AppointedFormula { get; set; }
    INamedObject? OwnerContract { get; set; }
}
