/*
 * Contract base that holds a list of contract property sources. Contract is the registered
 * subtype, and other implementations serialize with this interface's members.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Contract))]
public interface IContract : IContractBase
{
    List<IContractPropertySource> ContractPropertySources { get; set; }
}
