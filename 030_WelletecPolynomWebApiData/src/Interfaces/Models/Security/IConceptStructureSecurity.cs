/*
 * Groups the rights for one concept as a list of per-role concept structure rights plus an
 * optional concept. It inherits no base interface, and only Concept is declared nullable.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Security;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(Welletec.Polynom.Web.Api.Data.Models.Security.ConceptStructureSecurity))]
public interface IConceptStructureSecurity
{
     List<IConceptStructureRight> Rights { get; set; }
     IConcept? Concept { get; set; }
}
