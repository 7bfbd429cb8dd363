/*
 * Wraps an ObjectSpaceUpdatePackageBody in the base package. The constructor installs a fresh
 * body, and each setter replaces one of its three sub-bodies on whatever body the base currently
 * holds.
 */
using System;
using Welletec.Polynom.Engine.Concurrency.Session;

namespace Welletec.Polynom.Engine.Concurrency.Package
{
    public class ObjectSpaceUpdatePackage : UpdatePackage
    {
        public ObjectSpaceUpdatePackage(Guid id, Guid ownerId, Guid sessionId, ConcurrencyMode concurrencyMode) : base(id, ownerId, sessionId, concurrencyMode)
        {
            SetBody(new ObjectSpaceUpdatePackageBody());
        }

        /// <summary>
        /// Throws on a body of another type; after SetBody(null) it returns null, and the setters
        /// below then throw.
        /// </summary>
        public ObjectSpaceUpdatePackageBody Body => (ObjectSpaceUpdatePackageBody)base.Body;

        public void SetCoreObjectBody(CoreObjectUpdatePackageBody body)
        {
            Body.CoreObjectBody = body;
        }

        public void SetAccessControlBody(AccessControlUpdatePackageBody body)
        {
            Body.AccessControlBody = body;
        }

        public void SetSequenceControlBody(SequenceUpdatePackageBody body)
        {
            Body.SequenceBody = body;
        }
    }
}
