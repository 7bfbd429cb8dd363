/*
 * Extends structure security for a group with a list of group structure rights and a list of
 * per-concept security entries, each entry holding its own role rights.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.GroupSecurity))]
public interface IGroupSecurity : IStructureSecurity
{
    List<IGroupStructureRight> Rights { get; set; }
    List<IConceptStructureSecurity> SecurityConcepts { get; set; }
}
