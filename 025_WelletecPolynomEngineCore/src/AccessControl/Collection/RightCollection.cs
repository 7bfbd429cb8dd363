/*
 * Stores access rights as a three-level map from a subject identifier to an object type id to an
 * object id, with one Right per subject and object. Lookups walk the levels with TryGetValue and
 * return false or an empty result when any level is missing. Writers create missing levels on the
 * way down. Add and SkipOrAdd keep a right that is already stored, and ReplaceOrAdd overwrites it.
 * The two-argument Remove deletes any level it leaves empty.
 */
using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class RightCollection : IEnumerable<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>>>
    {
        /// <summary>
        /// Keyed by subject. The inner keys are the object's TypeId and then its ObjectId, so an
        /// object identifier is split across two levels.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>> Items { get; } = new();

        /// <summary>
        /// Counts subjects, not rights: one subject with rights on five objects counts as 1.
        /// </summary>
        public int Count => Items.Count;

        /// <summary>
        /// If the subject or type level is missing, oldRight is a Right built from three true
        /// arguments. If only the object id is missing, TryGetValue sets it to the default value of
        /// Right instead. The result is false in both cases.
        /// </summary>
        public bool TryGetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, out Right oldRight)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                return ii.TryGetValue(objectId.ObjectId, out oldRight);
            }
            oldRight = new Right(true, true, true);
            return false;
        }

        /// <summary>
        /// Scans every subject, so the cost grows with the subject count. The result is a new map
        /// from each subject to its right on this one object. Add never meets a duplicate key
        /// because each subject appears only once in Items.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Right> GetRights(CoreObjectIdentifier objectId)
        {
            var rights = new Dictionary<CoreObjectIdentifier, Right>();
            foreach (var item in Items)
            {
                if (item.Value.TryGetValue(objectId.TypeId, out var innerItems) && innerItems.TryGetValue(objectId.ObjectId, out var right))
                {
                    rights.Add(item.Key, right);
                }
            }
            return rights;
        }

        /// <summary>
        /// Unlike the other getters this one has a side effect. An unknown subject gets an empty
        /// entry added to Items, and Count rises by one. The live entry is returned, so a caller's
        /// writes to it land in the collection.
        /// </summary>
        public Dictionary<short, Dictionary<int, Right>> GetRightsBySubject(CoreObjectIdentifier subjectId)
        {
            if (Items.TryGetValue(subjectId, out var innerItems))
            {
                return innerItems;
            }
            else
            {
                innerItems = new Dictionary<short, Dictionary<int, Right>>();
                Items.Add(subjectId, innerItems);
            }
            return innerItems;
        }

        /// <summary>
        /// A hit returns a read-only wrapper over the stored map, which still shows later changes.
        /// A miss returns a fresh writable empty map that is not attached to Items.
        /// </summary>
        public IDictionary<int, Right> GetRights(CoreObjectIdentifier subjectId, short classId)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(classId, out var ii))
            {
                return new ReadOnlyDictionary<int, Right>(ii);
            }
            else
            {
                return new Dictionary<int, Right>();
            }
        }

        /// <summary>
        /// If the object already has a right, the call does nothing, so the first right stored
        /// wins.
        /// </summary>
        public void Add(CoreObjectIdentifier subjectId, short classId, int objectId, Right right)
        {
            if (!Items.TryGetValue(subjectId, out var innerItems))
            {
                innerItems = new Dictionary<short, Dictionary<int, Right>>();
                Items.Add(subjectId, innerItems);
            }
            if (!innerItems.TryGetValue(classId, out var ii))
            {
                ii = new Dictionary<int, Right>();
                innerItems.Add(classId, ii);
            }
            if (!ii.ContainsKey(objectId))
            {
                ii.Add(objectId, right);
            }
        }

        public void Add(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            Add(subjectId, objectId.TypeId, objectId.ObjectId, right);
        }

        public bool Remove(CoreObjectIdentifier subjectId)
        {
            return Items.Remove(subjectId);
        }

        /// <summary>
        /// After removing the right, an emptied type map is removed, and then an emptied subject
        /// map. Example: a subject whose only right is on one object loses its whole entry, and
        /// Count falls by one. The return value reports only whether the right itself existed.
        /// </summary>
        public bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                var result = ii.Remove(objectId.ObjectId);
                if (ii.Count == 0)
                {
                    innerItems.Remove(objectId.TypeId);
                }
                if (innerItems.Count == 0)
                {
                    Items.Remove(subjectId);
                }
                return result;
            }
            return false;
        }

        public void ReplaceOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            if (!Items.TryGetValue(subjectId, out var innerItems))
            {
                innerItems = new Dictionary<short, Dictionary<int, Right>>();
                Items.Add(subjectId, innerItems);
            }
            if (!innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                ii = new Dictionary<int, Right>();
                innerItems.Add(objectId.TypeId, ii);
            }
            // The indexer overwrites any right already stored for the object.
            ii[objectId.ObjectId] = right;
        }

        /// <summary>
        /// An existing right is kept and the call is skipped; a right is added only when none is
        /// stored. Use ReplaceOrAdd to overwrite.
        /// </summary>
        public void SkipOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Right right)
        {
            if (!Items.TryGetValue(subjectId, out var innerItems))
            {
                innerItems = new Dictionary<short, Dictionary<int, Right>>();
                Items.Add(subjectId, innerItems);
            }
            if (!innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                ii = new Dictionary<int, Right>();
                innerItems.Add(objectId.TypeId, ii);
            }
            // TryAdd leaves an existing value untouched and returns false, which is discarded
            // here.
            ii.TryAdd(objectId.ObjectId, right);
        }

        /// <summary>
        /// Returns false at the first missing key and creates no entries.
        /// </summary>
        public bool Contains(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                return ii.ContainsKey(objectId.ObjectId);
            }
            return false;
        }

        public void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Delegates to MergeTools.Merge with both Items maps. How equal keys are settled is
        /// decided there.
        /// </summary>
        public void Merge(RightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        public IEnumerator<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Right>>>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
