/*
 * Records an item being added to or removed from a many end, with the action code stored in the
 * base class. It adds only identifier listing and cloning.
 */
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;

namespace Welletec.Polynom.Engine.Concurrency.Package.ChangerDatas
{
    public partial class ItemManyEndChangerData : ManyEndChangerData
    {
        public ItemManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action, object manyEndMember, object itemObj, object targetObj) : base(target, index, item, action, manyEndMember, itemObj, targetObj)
        {
        }

        public ItemManyEndChangerData(CoreObjectIdentifier target, short index, CoreObjectIdentifier item, int action) : base(target, index, item, action)
        {
        }

        /// <summary>
        /// Yields the owning target first, then the item.
        /// </summary>
        public override IEnumerable<CoreObjectIdentifier> GetIdentifiers()
        {
            yield return Target;
            yield return Item;
        }

        /// <summary>
        /// The copy keeps the identifiers, index and action but drops the member and both live
        /// objects.
        /// </summary>
        public override object Clone()
        {
            return new ItemManyEndChangerData(Target, Index, Item, Action);
        }
    }
}
