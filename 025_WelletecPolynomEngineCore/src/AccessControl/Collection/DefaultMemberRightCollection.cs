/*
 * Stores Rights at three levels: a short type id, then an integer object id, then a member name. A
 * CoreObjectIdentifier's TypeId and ObjectId pick the first two levels, and Add, ReplaceOrAdd and
 * both GetCollection overloads create missing levels on demand. Removing a single member prunes
 * the levels it leaves empty, and TryGetRight falls back to a new Right(true, true, true) when the
 * type or object is unknown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class DefaultMemberRightCollection : IEnumerable<KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>>>
    {
        public Dictionary<short, Dictionary<int, Dictionary<string, Right>>> Items { get; } = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Returns the live, mutable object map for a type id, registering an empty one first if
        /// needed, so edits to the result change this collection and its Count.
        /// </summary>
        public Dictionary<int, Dictionary<string, Right>> GetCollection(short classId)
        {
            if (!Items.TryGetValue(classId, out var objects))
            {
                objects = new Dictionary<int, Dictionary<string, Right>>();
                Items.Add(classId, objects);
            }
            return objects;
        }

        /// <summary>
        /// Creates empty type and object entries when they are missing, then wraps the member map
        /// read-only; the wrapper still shows later changes.
        /// </summary>
        public IDictionary<string, Right> GetCollection(CoreObjectIdentifier objectId)
        {
            if (!Items.TryGetValue(objectId.TypeId, out var objects))
            {
                objects = new Dictionary<int, Dictionary<string, Right>>();
                Items.Add(objectId.TypeId, objects);
            }

            if (!objects.TryGetValue(objectId.ObjectId, out var members))
            {
                members = new Dictionary<string, Right>();
                objects.Add(objectId.ObjectId, members);
            }

            return new ReadOnlyDictionary<string, Right>(members);
        }

        public void Add(CoreObjectIdentifier objectId, string memberName, Right right)
        {
            Add(objectId.TypeId, objectId.ObjectId, memberName, right);
        }

        /// <summary>
        /// A duplicate member name keeps its first Right; ReplaceOrAdd is the way to overwrite it.
        /// </summary>
        public void Add(short classId, int objectId, string memberName, Right right)
        {
            if (!Items.TryGetValue(classId, out var objects))
            {
                objects = new Dictionary<int, Dictionary<string, Right>>();
                Items.Add(classId, objects);
            }

            if (!objects.TryGetValue(objectId, out var members))
            {
                members = new Dictionary<string, Right>();
                objects.Add(objectId, members);
            }

            if (!members.ContainsKey(memberName))
                members.Add(memberName, right);
        }

        /// <summary>
        /// Pruning runs bottom-up: if member "Name" is the only one on object 7 of type 3, removing
        /// it empties object 7's map, so object 7 is removed. That empties type 3's map, so type 3
        /// is removed too, and the result is true.
        /// </summary>
        public bool Remove(CoreObjectIdentifier objectId, string memberName)
        {
            var result = false;
            if (Items.TryGetValue(objectId.TypeId, out var objects))
            {
                if (objects.TryGetValue(objectId.ObjectId, out var members))
                {
                    result = members.Remove(memberName);

                    if (members.Count == 0)
                        objects.Remove(objectId.ObjectId);
                }

                // This sits outside the object check, so an empty type entry is dropped even when
                // the object was not found.
                if (objects.Count == 0)
                    Items.Remove(objectId.TypeId);
            }
            return result;
        }

        /// <summary>
        /// Drops every member right of one object at once and returns nothing; the type entry stays
        /// even if this leaves it empty.
        /// </summary>
        public void Remove(IIdentificable identifier)
        {
            if (Items.TryGetValue(identifier.TypeId, out var objects))
                objects.Remove(identifier.ObjectId);
        }

        public bool Contains(CoreObjectIdentifier objectId, string memberName)
        {
            return Items.TryGetValue(objectId.TypeId, out var objects) && objects.TryGetValue(objectId.ObjectId, out var members) && members.ContainsKey(memberName);
        }

        public void ReplaceOrAdd(CoreObjectIdentifier objectId, string memberName, Right right)
        {
            if (!Items.TryGetValue(objectId.TypeId, out var objects))
            {
                objects = new Dictionary<int, Dictionary<string, Right>>();
                Items.Add(objectId.TypeId, objects);
            }

            if (!objects.TryGetValue(objectId.ObjectId, out var members))
            {
                members = new Dictionary<string, Right>();
                objects.Add(objectId.ObjectId, members);
            }

            members[memberName] = right;
        }

        /// <summary>
        /// If the object is known but the member is not, right gets the dictionary's default for
        /// Right rather than the fallback value.
        /// </summary>
        public bool TryGetRight(CoreObjectIdentifier objectId, string memberName, out Right right)
        {
            if (Items.TryGetValue(objectId.TypeId, out var objects) && objects.TryGetValue(objectId.ObjectId, out var members))
                return members.TryGetValue(memberName, out right);

            right = new Right(true, true, true);
            return false;
        }

        public void Merge(DefaultMemberRightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        public void Clear()
        {
            Items.Clear();
        }

        public IEnumerator<KeyValuePair<short, Dictionary<int, Dictionary<string, Right>>>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
