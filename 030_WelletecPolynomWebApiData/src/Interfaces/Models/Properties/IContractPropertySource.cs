/*
 * Full contract property source: the base flags plus formula-target and property qualifiers, the
 * backing property source, and default measure and value references.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Formulas;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties.Definition;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

/// <summary>
/// Only a runtime type of exactly ContractPropertySource is written with its own members; any other
/// implementation, including one inside a List&lt;IContractPropertySource&gt;, is written with this
/// interface's members.
/// </summary>
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ContractPropertySource))]
public interface IContractPropertySource : IContractPropertySourceBase, IFormulaTargetQualifier, IPropertyQualifier
{
    IPropertySource PropertySource { get; set; }

    IIdentifiableObject MeasureEntity { get; set; }
    IIdentifiableObject DefaultMeasureUnit { get; set; }
    IIdentifiableObject DefaultPropertyValue { get; set; }
}
