/*
 * Adds an applicability level, defaulting to Allowed, to a named identifiable object.
 */
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Base;

public class ApplicableObject : NamedObject, IApplicableObject
{
    public Applicability Applicability { get; set; } = Applicability.Allowed;
}
