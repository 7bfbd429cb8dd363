/*
 * Contract property source extended with IsInherited, used in a concept's property list;
 * ConceptPropertySource is the registered subtype.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(ConceptPropertySource))]
public interface IConceptPropertySource : IContractPropertySource
{
    bool IsInherited { get; set; }
}
