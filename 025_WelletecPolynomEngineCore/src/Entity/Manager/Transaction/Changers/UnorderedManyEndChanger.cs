/*
 * Records that an item was added to or removed from an unordered multi-valued role. Rollback
 * applies the inverse action to the loaded items and raises a collection notification.
 * ToChangerData sends the action as its integer value.
 */
using Welletec.Polynom.Engine.DataLayer;
using Welletec.Polynom.Engine.Core.Entity.Helpers;
using Welletec.Polynom.Engine.Core.Entity.Object;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;
using System.Collections.Generic;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Changers
{
    internal class UnorderedManyEndChanger : ManyEndChanger
    {
        public ManyEndAction Action { get; }

        public UnorderedManyEndChanger(ICoreObject target, IRunTimeRole role, ManyEndAction action, ICoreObjectCollection collection, ICoreObject item) : base(target, role, collection, item)
        {
            Action = action;
        }

        public override string ToString()
        {
            return string.Format("{0} [{1}] {2} ({3})", Target, Role, Action, Item);
        }

        public override void Rollback(EventHelper events)
        {
            var targetObject = (CoreObject)Target;
            // Only the items already loaded are fetched through OnlyLoadedColumn.
            var items = targetObject.GetManyEndMember(Role).GetItems(false, DataObjectLoadType.OnlyLoadedColumn);
            switch (Action)
            {
                // An add is undone by removing the item through its identifier.
                case ManyEndAction.Added:
                    ((IManyEndCollectionPrivate)items).Remove(Item.ToCoreObjectIdentifier());
                    break;
                case ManyEndAction.Removed:
                    // For the AssociationClassManyEndChanger subclass, the item is added back
                    // together with the association object that the changer carries. Plain
                    // changers add back only the item.
                    if (this is AssociationClassManyEndChanger eac)
                    {
                        ((IManyEndCollectionPrivate)items).Add(Item.Identifier, eac.AssociationdObj);
                    }
                    else
                    {
                        ((IManyEndCollectionPrivate)items).Add(Item);
                    }
                    break;
                // Any action other than Added or Removed throws ArgumentException with the message
                // "Action".
                default:
                    throw new ArgumentException(nameof(Action));
            }
            events.NotifyRemoveCollectionChanged(targetObject.Identifier, Role, Item.ToCoreObjectIdentifier());
        }

        public override BaseChangerData ToChangerData()
        {
            return new UnorderedManyEndChangerData(Target.ToCoreObjectIdentifier(), Role.Index, Item.ToCoreObjectIdentifier(), (int)Action);
        }

        /// <summary>
        /// Both the owner and the added or removed item are reported as touched.
        /// </summary>
        public override IEnumerable<ICoreObject> GetObjects()
        {
            yield return Target;
            yield return Item;
        }
    }
}
