/*
 * Immutable record of one many-end item change: the previous object, the new object, and a
 * position index that is -1 until a collection assigns one.
 */
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces;
using System;

namespace Welletec.Polynom.Engine.Core.Entity.Manager.Transaction.Data
{
    public readonly struct ManyEndItemData : IEquatable<ManyEndItemData>
    {
        public readonly int Index;
        public readonly ICoreObject OldItem;
        public readonly ICoreObject NewItem;

        public ManyEndItemData(ICoreObject oldItem, ICoreObject newItem)
        {
            OldItem = oldItem;
            NewItem = newItem;
            Index = -1;
        }

        public ManyEndItemData(ICoreObject newItem)
        {
            NewItem = newItem;
            OldItem = null;
            Index = -1;
        }

        /// <summary>
        /// Copies both objects and attaches the given position; ItemDataCollection uses this to
        /// stamp insertion order.
        /// </summary>
        public ManyEndItemData(ManyEndItemData itemData, int index)
        {
            OldItem = itemData.OldItem;
            NewItem = itemData.NewItem;
            Index = index;
        }

        /// <summary>
        /// Index takes no part in equality or the hash, so two stamps of the same old and new pair
        /// compare equal.
        /// </summary>
        public bool Equals(ManyEndItemData other)
        {
            return (OldItem == null ? other.OldItem == null : OldItem.Equals(other.OldItem))
                && (NewItem == null ? other.NewItem == null : NewItem.Equals(other.NewItem));
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(OldItem, NewItem);
        }
    }
}
