/*
 * Lists five delta kinds, implicitly numbered 0 through 4 in declaration order.
 */
namespace Welletec.Polynom.Api.Clients
{
    internal enum DeltaDesc
    {
        ClientDelta,
        AdminDelta,
        TrialDelta,
        HomeDelta,
        StudyDelta,
    }
}
