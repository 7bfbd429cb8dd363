/*
 * Records the creation of an object. Rollback moves the object through Deleted and then Removed,
 * takes it out of its object manager, and finally marks it Destroyed, so the state events fire in
 * that order.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class CreateObjectChanger : StateChanger
    {
        public CreateObjectChanger(ICoreObject target) : base(target, ObjectState.Created)
        {
        }

        public override void Rollback(EventHelper events)
        {
            Target.SetState(ObjectState.Deleted, events);
            Target.SetState(ObjectState.Removed, events);
            ((CoreObjectManager)Target.ObjectManager).Remove(Target);
            // Destroyed is set only after the object has left the manager.
            Target.SetState(ObjectState.Destroyed, events);
        }

        public override BaseChangerData ToChangerData()
        {
            return new CreateObjectChangerData(Target.ToCoreObjectIdentifier(), (int)State);
        }
    }
}
