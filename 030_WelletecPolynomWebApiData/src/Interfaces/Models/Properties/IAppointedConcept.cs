/*
 * Ties a concept to a concept appointer, both held as named references, with a position and
 * per-assignment flags. AppointedConcept is its registered subtype.
 */
using System.Text.Json.Serialization;
using Welletec.Polynom.Web.Api.Data.Models.Properties;
using Welletec.Polynom.Web.Api.Plugins.Contracts.Interfaces.Models.Base;

namespace Welletec.Polynom.Web.Api.Data.Interfaces.Models.Properties;

[JsonPolymorphic(UnknownDerivedTypeHandling = JsonUnknownDerivedTypeHandling.FallBackToBaseType)]
[JsonDerivedType(typeof(AppointedConcept))]
public interface IAppointedConcept : IAccessControlObject, ICanBeSystemObject
{
    int Position { get; set; }
    /// <summary>
    /// These four flags are nullable, so null is a third state, and a check against true or false
    /// alone misses it.
    /// </summary>
    bool? IsMandatory { get; set; }
    bool? IsInheritable { get; set; }
    bool? IsDisabled { get; set; }
    bool? IsPredefined { get; set; }

    /// <summary>
    /// Unlike the flags above, this is a plain bool with no null state.
    /// </summary>
    bool IsInherited { get; set; }

    INamedObject Concept { get; set; }
    INamedObject ConceptAppointer { get; set; }
}
