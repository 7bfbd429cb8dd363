/*
 * Describes a concept attached to an object: a concept reference, its name, its appointer's name,
 * flags and a position. Most flags are nullable, so unset stays distinct from false; IsInherited
 * is not nullable and defaults to false.
 */
#region using

using Welletec.Polynom.Web.Api.Data.Base;

#endregion

namespace Welletec.Polynom.Web.Api.Data.Definition;

public class AppointedConcept : IdentifiableObject
{
    public IdentifiableObject? Concept { get; set; }

    public string ConceptName { get; set; } = null!;

    public string ConceptAppointerName { get; set; } = null!;

    public bool? IsSystemObject { get; set; }

    public bool? IsMandatory { get; set; }

    public bool? IsInheritable { get; set; }

    public bool IsInherited { get; set; }

    public bool? IsDisabled { get; set; }

    public bool? IsPredefined { get; set; }

    public int Position { get; set; }
}
