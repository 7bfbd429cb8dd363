/*
 * Extends SourceLinkRightCollection with a second index of the same rights, keyed by object type
 * id, then object id, then subject, then tag. This lets all rights on one object be read without
 * scanning every subject. Add and ReplaceOrAdd call the base first and then mirror the entry into
 * the index. The tagged Remove prunes the index before calling the base. Changes made directly
 * through Items reach only the base map.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Collection;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class SourceLinkRightByObjectCollection : SourceLinkRightCollection
    {
        /// <summary>
        /// The outer key is an int while TypeId is a short, which converts implicitly.
        /// </summary>
        private Dictionary<int, Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>>> InnerItems { get; } = new();

        /// <summary>
        /// Either missing level yields a new empty map. A hit returns the result of
        /// MergeTools.Clone on the stored subject map.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>> GetRightsByObject(CoreObjectIdentifier objectId)
        {
            if (!InnerItems.TryGetValue(objectId.TypeId, out var innerItems))
            {
                return new Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>();
            }
            if (!innerItems.TryGetValue(objectId.ObjectId, out var ii))
            {
                return new Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>();
            }
            return MergeTools.Clone(ii);
        }

        /// <summary>
        /// Matches the base rule that the first right stored wins: a tag that already has a right
        /// in the index keeps it.
        /// </summary>
        public override void Add(CoreObjectIdentifier subjectId, short classId, Guid tag, int objectId, Right right)
        {
            base.Add(subjectId, classId, tag, objectId, right);

            if (!InnerItems.TryGetValue(classId, out var innerItems))
            {
                innerItems = new Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>>();
                InnerItems.Add(classId, innerItems);
            }
            if (!innerItems.TryGetValue(objectId, out var ii))
            {
                ii = new Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>();
                innerItems.Add(objectId, ii);
            }
            if (!ii.TryGetValue(subjectId, out var iii))
            {
                iii = new Dictionary<Guid, Right>();
                ii.Add(subjectId, iii);
            }
            if (!iii.ContainsKey(tag))
            {
                iii.Add(tag, right);
            }
        }

        public override void ReplaceOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            // The base runs first, so the main map is updated before the index.
            base.ReplaceOrAdd(subjectId, objectId, tag, right);

            // Missing index entries are created, so the by-object index gains the right as the base does.
            if (!InnerItems.TryGetValue(objectId.TypeId, out var innerItems))
            {
                innerItems = new Dictionary<int, Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>>();
                InnerItems.Add(objectId.TypeId, innerItems);
            }
            if (!innerItems.TryGetValue(objectId.ObjectId, out var ii))
            {
                ii = new Dictionary<CoreObjectIdentifier, Dictionary<Guid, Right>>();
                innerItems.Add(objectId.ObjectId, ii);
            }
            if (!ii.TryGetValue(subjectId, out var iii))
            {
                iii = new Dictionary<Guid, Right>();
                ii.Add(subjectId, iii);
            }
            iii[tag] = right;
        }

        /// <summary>
        /// The index is pruned from the innermost level outward, and each level is removed once it
        /// is empty. The return value comes only from the base removal.
        /// </summary>
        public override bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            if (InnerItems.TryGetValue(objectId.TypeId, out var innerItems))
            {
                if (innerItems.TryGetValue(objectId.ObjectId, out var ii))
                {
                    if (ii.TryGetValue(subjectId, out var iii))
                    {
                        iii.Remove(tag);
                        if (iii.Count == 0)
                        {
                            ii.Remove(subjectId);
                        }
                    }
                    if (ii.Count == 0)
                    {
                        innerItems.Remove(objectId.ObjectId);
                    }
                }
                if (innerItems.Count == 0)
                {
                    InnerItems.Remove(objectId.TypeId);
                }
            }
            return base.Remove(subjectId, objectId, tag);
        }

        /// <summary>
        /// Visits every indexed type and object to drop this subject's map, so the cost grows with
        /// the number of indexed objects. It then removes the subject from the base.
        /// </summary>
        public override bool Remove(CoreObjectIdentifier subjectId)
        {
            foreach (var items in InnerItems)
            {
                foreach (var innerItem in items.Value)
                {
                    innerItem.Value.Remove(subjectId);
                }
            }
            return base.Remove(subjectId);
        }

        /// <summary>
        /// Clears both maps directly instead of calling base.Clear; the effect on Items is the
        /// same.
        /// </summary>
        public override void Clear()
        {
            InnerItems.Clear();
            Items.Clear();
        }
    }
}
