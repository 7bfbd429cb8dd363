/*
 * Contract for an object that carries access rights: an identifier, a settable Right, a flag
 * showing whether rights were calculated, a reset, and change notifications that receive the old
 * and new Right.
 */
namespace Welletec.Polynom.Engine.Core.Interfaces
{
    using System;

    using Welletec.Polynom.Engine.Common.Interfaces;
    using Welletec.Polynom.Engine.Concurrency.Package;

    public interface IAccessControlObject : IAccessable, IStateOwnership, IIdentificable, IEquatable<IIdentificable>
    {
        Welletec.Polynom.Engine.Common.Identificable.CoreObjectIdentifier Identifier { get; }
        void ResetRight();
        bool CalculatedRights { get; }
        Right Right { get; set; }
        void NotifyRightChangedEvent(Right oldRight, Right newRight);
        void NotifySourceLinkRightChangedEvent();
    }
}
