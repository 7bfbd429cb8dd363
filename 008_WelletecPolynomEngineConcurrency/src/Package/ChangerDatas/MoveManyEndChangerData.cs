/*
 * Records an item moving within a many end, from OldIndex to NewIndex. Both constructors fix the
 * action code at 2, so the action is never passed by the caller. The identifiers are the target
 * and the item. Clone keeps the identifiers, role index and both positions but drops the member
 * and live objects.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public partial class MoveManyEndChangerData : ManyEndChangerData
    {
        public readonly int OldIndex;
        public readonly int NewIndex;

        /// <summary>
        /// Index is the member's index on the target, while oldIndex and newIndex are the item's
        /// positions within it.
        /// </summary>
        public MoveManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int oldIndex, int newIndex, object manyEndMember, object itemObj, object targetObj) : base(target, index, item, 2, manyEndMember, itemObj, targetObj)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public MoveManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int oldIndex, int newIndex) : base(target, index, item, 2)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
            yield return Item;
        }


        /// <summary>
        /// Built through the short constructor, so the copy carries no member, item object or
        /// target object.
        /// </summary>
        public override object Clone()
        {
            return new MoveManyEndChangerData(Target, Index, Item, OldIndex, NewIndex);
        }
    }
}
