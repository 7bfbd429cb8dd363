/*
 * Records that an item moved within an ordered multi-valued role, keeping its old and new index.
 * Rollback moves the item back to the old position in the loaded items and raises a move
 * notification.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class OrderedManyEndChanger : ManyEndChanger
    {
        public int OldIndex { get; }
        public int NewIndex { get; }

        public OrderedManyEndChanger(ICoreObject target, IRunTimeRole role, ICoreObjectCollection collection, ICoreObject item, int oldIndex, int newIndex) : base(target, role, collection, item)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}] move {2} ({3}, {4})", Target, Role, Item, OldIndex, NewIndex);
        }

        public override void Rollback(EventHelper events)
        {
            // An OldIndex of -1 leaves nothing to restore, so the method returns without moving
            // anything or raising an event.
            if (OldIndex == -1)
            {
                return;
            }

            var targetObject = ((CoreObject)Target);
            var member = targetObject.GetManyEndMember(Role);
            // Only the items already loaded are fetched through OnlyLoadedColumn.
            var items = member.GetItems(false, DataObjectLoadType.OnlyLoadedColumn);

            // With a NewIndex of -1 the item's current position comes from IndexOf. For example,
            // an item moved from 2 to 5 is moved back from 5 to 2, and the event reports (5, 2).
            var fromIndex = (NewIndex == -1) ? ((IManyEndCollectionPrivate)items).IndexOf(Item) : NewIndex;
            ((IManyEndCollectionPrivate)items).Move(fromIndex, OldIndex);
            events.NotifyMoveCollectionChanged(targetObject.Identifier, Role, Item.Identifier, fromIndex, OldIndex);
        }

        public override BaseChangerData ToChangerData()
        {
            return new OrderedManyEndChangerData(Target.ToCoreObjectIdentifier(), Role.Index, Item.ToCoreObjectIdentifier(), OldIndex, NewIndex);
        }

        /// <summary>
        /// Both the owner and the moved item are reported as touched.
        /// </summary>
        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
            yield return Item;
        }
    }
}
