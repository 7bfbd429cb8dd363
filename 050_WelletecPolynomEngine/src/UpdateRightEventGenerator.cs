using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.DataLayer;

namespace Welletec.Polynom.Engine
{
    /// <summary>
    /// After another session's rights package is applied, the objects it names recalculate their
    /// rights and tell their subscribers.
    /// </summary>
    internal sealed class UpdateRightEventGenerator
    {
        private readonly ICoreObjectManager _coreObjectManager;
        private readonly IAccessControlManager _accessControlManager;

        public UpdateRightEventGenerator(ICoreObjectManager coreObjectManager, IAccessControlManager accessControlManager)
        {
            _coreObjectManager = coreObjectManager;
            _accessControlManager = accessControlManager;
        }

        public void EmitEvent(AccessControlUpdatePackage package)
        {
            if (package == null || package.IsEmpty)
            {
                return;
            }

            var identifiers = new HashSet<CoreObjectIdentifier>();
            foreach (var bySubject in package.Rights ?? new())
            {
                foreach (var cls in bySubject.Value)
                {
                    foreach (var objectId in cls.Value.Keys)
                    {
                        identifiers.Add(new CoreObjectIdentifier(cls.Key, objectId));
                    }
                }
            }
            foreach (var bySubject in package.MemberRights ?? new())
            {
                foreach (var cls in bySubject.Value)
                {
                    foreach (var objectId in cls.Value.Keys)
                    {
                        identifiers.Add(new CoreObjectIdentifier(cls.Key, objectId));
                    }
                }
            }
            foreach (var cls in package.DefaultRights ?? new())
            {
                foreach (var objectId in cls.Value.Keys)
                {
                    identifiers.Add(new CoreObjectIdentifier(cls.Key, objectId));
                }
            }

            foreach (var identifier in identifiers)
            {
                var obj = _coreObjectManager.GetObject(identifier, DataObjectLoadType.FromCache);
                if (obj == null)
                {
                    continue;
                }
                var oldRight = obj.Right;
                obj.ResetRight();
                obj.NotifyRightChangedEvent(oldRight, obj.Right);
            }
        }
    }
}
