/*
 * Converts applicability values between the wrapper's enum and the API's enum, one case per value
 * in each direction, so both enums must keep the same three members.
 */
using CApplicabilityKind = Welletec.Polynom.Wrapper.Properties.ApplicabilityKind;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

internal static class ApplicableImpl
{
    /// <summary>
    /// Any value outside the three, such as an undefined integer cast to the enum, throws
    /// ArgumentOutOfRangeException instead of mapping to a default.
    /// </summary>
    public static Applicability FromApplicabilityKind(CApplicabilityKind coreElementApplicability)
    {
        switch (coreElementApplicability)
        {
            case CApplicabilityKind.Allowed:
                return Applicability.Allowed;
            case CApplicabilityKind.PartiallyAllowed:
                return Applicability.PartiallyAllowed;
            case CApplicabilityKind.Forbidden:
                return Applicability.Forbidden;
            default:
                throw new ArgumentOutOfRangeException(nameof(coreElementApplicability), coreElementApplicability, null);
        }
    }
    
    /// <summary>
    /// Inverse of FromApplicabilityKind; a round trip returns the value it started from.
    /// </summary>
    public static CApplicabilityKind ToApplicabilityKind(Applicability applicability)
    {
        switch (applicability)
        {
            case Applicability.Allowed:
                return CApplicabilityKind.Allowed;
            case Applicability.PartiallyAllowed:
                return CApplicabilityKind.PartiallyAllowed;
            case Applicability.Forbidden:
                return CApplicabilityKind.Forbidden;
            default:
                throw new ArgumentOutOfRangeException(nameof(applicability), applicability, null);
        }
    }
}
