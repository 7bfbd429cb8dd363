/*
 * Declares the delegate signature that computes a Right from a core object and one of its
 * classifier members.
 */
namespace Welletec.Polynom.Engine.Core.Entity.Object.Member
{
    using Welletec.Polynom.Engine.Concurrency.Package;
    using Welletec.Polynom.Engine.Core.Interfaces;
    using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

    public delegate Right CalculateRight(ICoreObject objectPrivate, IRunTimeClassifierMember member);
}
