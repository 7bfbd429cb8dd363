/*
 * Collects the structure concept rights for one concept and links to a structure security. Concept
 * and StructureSecurity may both be null, while Rights is not declared nullable.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.StructureConceptSecurity))]
public interface IStructureConceptSecurity: IAccessControlObject
{
    List<IStructureConceptRight> Rights { get; set; }
    IConcept? Concept { get; set; }
    IStructureSecurity? StructureSecurity { get; set; }
}
