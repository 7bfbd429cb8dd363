/*
 * Keeps one Right per member name under each integer class id, as a dictionary of dictionaries.
 * Add, ReplaceOrAdd and GetCollection create the inner dictionary for an unseen class id, and
 * Remove drops a class entry once it holds no members. Get falls back to a new Right(true, true,
 * true) when nothing is stored.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class DefaultClassMemberRightCollection : IEnumerable<KeyValuePair<int, Dictionary<string, Right>>>
    {
        public Dictionary<int, Dictionary<string, Right>> Items { get; } = new Dictionary<int, Dictionary<string, Right>>();

        /// <summary>
        /// Counts class ids, not members, and the empty entries that GetCollection creates are
        /// counted too.
        /// </summary>
        public int Count
        {
            get { return Items.Count; }
        }

        public Right Get(int classId, string memberName)
        {
            return Items.TryGetValue(classId, out var members)
                ? members.TryGetValue(memberName, out var right)
                    ? right
                    : new Right(true, true, true)
                : new Right(true, true, true);
        }

        /// <summary>
        /// An unknown class id puts Right(true, true, true) in right, while a known class with an
        /// unknown member puts the dictionary's default for Right there instead; both cases return
        /// false.
        /// </summary>
        public bool TryGetRight(int classId, string memberName,out Right right)
        {
            if (Items.TryGetValue(classId, out var members))
                return members.TryGetValue(memberName, out right);

            right = new Right(true, true, true);
            return false;
        }

        /// <summary>
        /// Reading has a side effect: an unknown class id gets an empty entry. The read-only
        /// wrapper still shows later changes to that class's members.
        /// </summary>
        public IDictionary<string, Right> GetCollection(int classId)
        {
            if (Items.TryGetValue(classId, out var members))
                return new ReadOnlyDictionary<string, Right>(members);

            members = new Dictionary<string, Right>();
            Items.Add(classId, members);
            return new ReadOnlyDictionary<string, Right>(members);
        }

        /// <summary>
        /// The first Right stays: Add(5, "Name", a) then Add(5, "Name", b) leaves a stored, and
        /// only ReplaceOrAdd overwrites it.
        /// </summary>
        public void Add(int classId, string memberName, Right right)
        {
            if (!Items.TryGetValue(classId, out var members))
            {
                members = new Dictionary<string, Right>();
                Items.Add(classId, members);
            }

            if (!members.ContainsKey(memberName))
                members.Add(memberName, right);
        }

        public bool Remove(int classId, string memberName)
        {
            if (!Items.TryGetValue(classId, out var members))
                return false;

            var result = members.Remove(memberName);

            // This runs even when the name was absent, so an empty class entry is dropped here
            // while false is returned.
            if (members.Count == 0)
                Items.Remove(classId);

            return result;
        }

        public void Remove(int classId)
        {
            Items.Remove(classId);
        }

        public bool Contains(int classId, string memberName)
        {
            return Items.TryGetValue(classId, out var members) && members.ContainsKey(memberName);
        }

        public void ReplaceOrAdd(int classId, string memberName, Right right)
        {
            if (!Items.TryGetValue(classId, out var members))
            {
                members = new Dictionary<string, Right>();
                Items.Add(classId, members);
            }
            members[memberName] = right;
        }

        public void Clear()
        {
            Items.Clear();
        }

        public void Merge(DefaultClassMemberRightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        public IEnumerator<KeyValuePair<int, Dictionary<string, Right>>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
