using CApplicabilityKind = Welletec.Polynom.Wrapper.Properties.ApplicabilityKind;

namespace Welletec.Polynom.Api.Service.Implementations.Objects;

/// <summary>
/// Converts between the core applicability enum and the API enum, value for value.
/// </summary>
internal static class ApplicableImpl
{
    public static Applicability FromApplicabilityKind(CApplicabilityKind coreElementApplicability)
    {
        switch (coreElementApplicability)
        {
            case CApplicabilityKind.Applicable:
                return Applicability.Applicable;
            case CApplicabilityKind.Possibly:
                return Applicability.Possibly;
            case CApplicabilityKind.NotApplicable:
                return Applicability.NotApplicable;
            default:
                // A core value with no API counterpart throws instead of falling back to a
                // default, so new enum members surface at once.
                throw new ArgumentOutOfRangeException(nameof(coreElementApplicability), coreElementApplicability, null);
        }
    }
    
    public static CApplicabilityKind ToApplicabilityKind(Applicability applicability)
    {
        switch (applicability)
        {
            case Applicability.Applicable:
                return CApplicabilityKind.Applicable;
            case Applicability.Possibly:
                return CApplicabilityKind.Possibly;
            case Applicability.NotApplicable:
                return CApplicabilityKind.NotApplicable;
            default:
                // An API value outside the three known members throws rather than being mapped
                // silently.
                throw new ArgumentOutOfRangeException(nameof(applicability), applicability, null);
        }
    }
}
