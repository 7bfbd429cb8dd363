/*
 * Stores one Right per object, keyed first by a short type id and then by an integer object id,
 * taken from a CoreObjectIdentifier or passed separately. Add and ReplaceOrAdd create the type
 * level as needed, and Remove deletes a type level once its last object is gone. TryGetRight falls
 * back to a new Right(true, true, true) only when the type id is unknown.
 */
using System.Collections;
using System.Collections.Generic;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Concurrency.Package;
using Welletec.Polynom.Engine.Core.AccessControl.Transactions;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection
{
    internal class DefaultRightCollection : IEnumerable<KeyValuePair<short, Dictionary<int, Right>>>
    {
        public Dictionary<short, Dictionary<int, Right>> Items { get; } = new Dictionary<short, Dictionary<int, Right>>();

        public int Count
        {
            get { return Items.Count; }
        }

        /// <summary>
        /// Hands back the live inner map, registering an empty one for an unknown type id, so
        /// changes to it alter this collection and its Count.
        /// </summary>
        public Dictionary<int, Right> GetCollection(short classId)
        {
            if (!Items.TryGetValue(classId, out var objects))
            {
                objects = new Dictionary<int, Right>();
                Items.Add(classId, objects);
            }
            return objects;
        }

        /// <summary>
        /// With a known type but an unknown object, right gets the dictionary's default for Right,
        /// not the fallback value.
        /// </summary>
        public bool TryGetRight(CoreObjectIdentifier objectId, out Right right)
        {
            if (Items.TryGetValue(objectId.TypeId, out var objects))
                return objects.TryGetValue(objectId.ObjectId, out right);
            
            right = new Right(true, true, true);
            return false;
        }

        /// <summary>
        /// A Right already stored for the same type and object is kept; ReplaceOrAdd overwrites it
        /// instead.
        /// </summary>
        public void Add(short classId, int objectId, Right right)
        {
            if (!Items.TryGetValue(classId, out var objects))
            {
                objects = new Dictionary<int, Right>();
                Items.Add(classId, objects);
            }

            if (!objects.ContainsKey(objectId))
                objects.Add(objectId, right);
        }

        public void Add(CoreObjectIdentifier objectId, Right right)
        {
            Add(objectId.TypeId, objectId.ObjectId, right);
        }

        /// <summary>
        /// If type 3 holds only object 7, removing it returns true and deletes type 3 as well. An
        /// already empty type entry is also deleted here, with false returned.
        /// </summary>
        public bool Remove(CoreObjectIdentifier objectId)
        {
            var result = false;
            if (Items.TryGetValue(objectId.TypeId, out var objects))
            {
                result = objects.Remove(objectId.ObjectId);

                if (objects.Count == 0)
                    Items.Remove(objectId.TypeId);
            }
            return result;
        }

        public void ReplaceOrAdd(CoreObjectIdentifier objectId, Right right)
        {
            if (!Items.TryGetValue(objectId.TypeId, out var rights))
            {
                rights = new Dictionary<int, Right>();
                Items.Add(objectId.TypeId, rights);
            }

            rights[objectId.ObjectId] = right;
        }

        public bool Contains(CoreObjectIdentifier objectId)
        {
            return Items.TryGetValue(objectId.TypeId, out var objects)&& objects.ContainsKey(objectId.ObjectId);
        }

        public void Clear()
        {
            Items.Clear();
        }

        public void Merge(DefaultRightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        public IEnumerator<KeyValuePair<short, Dictionary<int, Right>>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
