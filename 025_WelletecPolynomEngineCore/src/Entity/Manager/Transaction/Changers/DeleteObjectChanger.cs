/*
 * Records the deletion of an object. Rollback returns it to Loaded when IsLoaded is true and to
 * Created otherwise, raising the state event.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class DeleteObjectChanger : StateChanger
    {
        public DeleteObjectChanger(ICoreObject target) : base(target, ObjectState.Deleted)
        {
        }

        public override void Rollback(EventHelper events)
        {
            var state = ((CoreObject)Target).IsLoaded ? ObjectState.Loaded : ObjectState.Created;
            Target.SetState(state, events);
        }

        public override BaseChangerData ToChangerData()
        {
            // The state sent is always Deleted, taken from the constructor.
            return new DeleteObjectChangerData(Target.ToCoreObjectIdentifier(), (int)State);
        }
    }
}
