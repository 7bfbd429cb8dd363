/*
 * Extends an item change on a many end with an association item, keeping both its identifier and
 * an optional live object. GetIdentifiers reports three identifiers instead of the base two. Clone
 * and the short constructor keep only identifiers, index and action.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public partial class PairManyEndChangerData : ItemManyEndChangerData
    {
        public readonly CoreObjectIdentifier AssociationItem;
        public readonly object AssociationObj;

        public PairManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action, CoreObjectIdentifier associationItem, object manyEndMember, object itemObj, object associationObj, object targetObj) : base(target, index, item, action, manyEndMember, itemObj, targetObj)
        {
            AssociationItem = associationItem;
            AssociationObj = associationObj;
        }

        public PairManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action, CoreObjectIdentifier associationItem) : base(target, index, item, action)
        {
            AssociationItem = associationItem;
        }

        /// <summary>
        /// Yields the target, the item and then the association item.
        /// </summary>
        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
            yield return Item;
            yield return AssociationItem;
        }

        /// <summary>
        /// The copy drops the member, item, association and target objects and keeps only the
        /// identifiers, index and action.
        /// </summary>
        public override object Clone()
        {
            return new PairManyEndChangerData(Target, Index, Item, Action, AssociationItem);
        }
    }
}
