/*
 * Maps each integer class id to a single Right in one flat dictionary, with lookups, inserts that
 * keep an existing value, overwrites and removals. Get supplies a new Right(true, true, true) for
 * unknown ids, while TryGetRight returns false and leaves the out value at the dictionary's
 * default.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class DefaultClassRightCollection : IEnumerable<KeyValuePair<int, Right>>
    {
        public Dictionary<int, Right> Items { get; } = new Dictionary<int, Right>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// The read-only wrapper sits over the live dictionary, so it reflects later changes.
        /// </summary>
        public IDictionary<int, Right> GetCollection()
        {
            return new ReadOnlyDictionary<int, Right>(Items);
        }

        public Right Get(int classId)
        {
            return Items.TryGetValue(classId, out Right right) ? right : new Right(true, true, true);
        }

        public bool TryGetRight(int classId, out Right right)
        {
            return Items.TryGetValue(classId, out right);
        }

        /// <summary>
        /// An id that is already present keeps its Right; ReplaceOrAdd overwrites it instead.
        /// </summary>
        public void Add(int classId, Right right)
        {
            if (!Items.ContainsKey(classId))
                Items.Add(classId, right);
        }

        public bool Remove(int classId)
        {
            return Items.Remove(classId);
        }

        public bool Contains(int classId)
        {
            return Items.ContainsKey(classId);
        }

        public void Clear()
        {
            Items.Clear();
        }

        public void ReplaceOrAdd(int classId, Right right)
        {
            Items[classId] = right;
        }

        /// <summary>
        /// ToList copies the values, so the returned list does not follow later changes.
        /// </summary>
        public List<Right> GetRights()
        {
            return Items.Values.ToList();
        }

        public void Merge(DefaultClassRightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        public IEnumerator<KeyValuePair<int, Right>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
