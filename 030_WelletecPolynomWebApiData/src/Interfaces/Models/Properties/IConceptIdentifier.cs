/*
 * Carries two ways to name a concept, an object reference and an absolute code, each wrapped in
 * Optional; ConceptIdentifier is the registered subtype.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ConceptIdentifier))]
public interface IConceptIdentifier
{
    Optional<IIdentifiableObject> Identifier { get; set; }
    Optional<string> AbsoluteCode { get; set; }
}
