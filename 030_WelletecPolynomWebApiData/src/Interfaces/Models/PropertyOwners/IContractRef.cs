/*
 * Describes a contract reference that adds its property sources, an optional super concept and two
 * flags to the members of IContractBase.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;
using Welletec.Polynom.Web.Api.Data.Models.PropertyOwners;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.PropertyOwners;

[JsonDerivedType(typeof(ContractRef))]
[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
public interface IContractRef : IContractBase
{
    List<IContractPropertySourceRef> Properties { get; set; }
    /// <summary>
    /// Plain flags with no nullable state; a missing JSON value leaves them at false.
    /// </summary>
    bool CanUnassign { get; set; }
    INamedObject? SuperConcept { get; set; }
    bool OwnPropertyValues { get; set; }
}
