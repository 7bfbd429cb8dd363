/*
 * Stores source-link rights as a four-level map: subject identifier, object type id, a Guid tag,
 * then object id, with one Right at the end. The same subject and object can therefore hold
 * several rights, one per tag. Readers chain TryGetValue calls and return false or an empty map
 * when any level is missing. Writers create missing levels. The five-argument Add, both Remove
 * overloads, ReplaceOrAdd and Clear are virtual so a subclass can keep another structure in step,
 * and the four-argument Add forwards to the virtual one.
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
    internal class SourceLinkRightCollection : IEnumerable<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>>>
    {
        /// <summary>
        /// Keys run subject, TypeId, tag, ObjectId, so the tag sits between the two halves of the
        /// object identifier.
        /// </summary>
        public Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>> Items { get; } = new();

        /// <summary>
        /// Counts subjects only.
        /// </summary>
        public int Count => Items.Count;

        /// <summary>
        /// A missing subject, type or tag gives a Right built from three true arguments. A missing
        /// object id under an existing tag leaves the default value of Right from TryGetValue. The
        /// result is false in both cases.
        /// </summary>
        public bool TryGetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, out Right right)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(objectId.TypeId, out var ii) && ii.TryGetValue(tag, out var iii))
            {
                return iii.TryGetValue(objectId.ObjectId, out right);
            }
            right = new Right(true, true, true);
            return false;
        }

        /// <summary>
        /// Returns the live map for a known subject, so writes through it change the collection. An
        /// unknown subject gets a new empty map that is not added to Items.
        /// </summary>
        public Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>> GetRights(CoreObjectIdentifier subjectId)
        {
            if (Items.TryGetValue(subjectId, out var innerItems))
            {
                return innerItems;
            }
            return new Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>();
        }

        /// <summary>
        /// Returns a read-only wrapper over the stored object map on a hit, and a fresh writable
        /// empty map on a miss.
        /// </summary>
        public IDictionary<int, Right> GetRights(CoreObjectIdentifier subjectId, short classId, Guid tag)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(classId, out var ii) && ii.TryGetValue(tag, out var iii))
            {
                return new ReadOnlyDictionary<int, Right>(iii);
            }
            else
            {
                return new Dictionary<int, Right>();
            }
        }

        public void Add(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            Add(subjectId, objectId.TypeId, tag, objectId.ObjectId, right);
        }

        /// <summary>
        /// Creates missing levels in the order subject, type, tag. An object id already present
        /// under that tag keeps its existing right.
        /// </summary>
        public virtual void Add(CoreObjectIdentifier subjectId, short classId, Guid tag, int objectId, Right right)
        {
            if (!Items.TryGetValue(subjectId, out var innerItems))
            {
                innerItems = new Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>();
                Items.Add(subjectId, innerItems);
            }
            if (!innerItems.TryGetValue(classId, out var ii))
            {
                ii = new Dictionary<Guid, Dictionary<int, Right>>();
                innerItems.Add(classId, ii);
            }
            if (!ii.TryGetValue(tag, out var iii))
            {
                iii = new Dictionary<int, Right>();
                ii.Add(tag, iii);
            }
            if (!iii.ContainsKey(objectId))
            {
                iii.Add(objectId, right);
            }
        }

        public virtual bool Remove(CoreObjectIdentifier subjectId)
        {
            return Items.Remove(subjectId);
        }

        /// <summary>
        /// Prunes from the inside out: an empty tag map is removed, then an empty type map, then an
        /// empty subject. These checks run even when a deeper key was absent, so a subject entry
        /// that is already empty is also removed here. Example: removing the last right of a
        /// subject under its only tag drops that subject, and Count falls by one.
        /// </summary>
        public virtual bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            var result = false;
            if (Items.TryGetValue(subjectId, out var innerItems))
            {
                if (innerItems.TryGetValue(objectId.TypeId, out var ii))
                {
                    if (ii.TryGetValue(tag, out var iii))
                    {
                        result = iii.Remove(objectId.ObjectId);
                        if (iii.Count == 0)
                        {
                            ii.Remove(tag);
                        }
                    }
                    if (ii.Count == 0)
                    {
                        innerItems.Remove(objectId.TypeId);
                    }
                }
                if (innerItems.Count == 0)
                {
                    Items.Remove(subjectId);
                }
            }
            // True only when the object's right itself was removed.
            return result;
        }

        public virtual void ReplaceOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag, Right right)
        {
            if (!Items.TryGetValue(subjectId, out var innerItems))
            {
                innerItems = new Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>();
                Items.Add(subjectId, innerItems);
            }
            if (!innerItems.TryGetValue(objectId.TypeId, out var ii))
            {
                ii = new Dictionary<Guid, Dictionary<int, Right>>();
                innerItems.Add(objectId.TypeId, ii);
            }
            if (!ii.TryGetValue(tag, out var iii))
            {
                iii = new Dictionary<int, Right>();
                ii.Add(tag, iii);
            }
            // Overwrites any right already stored for this subject, object and tag.
            iii[objectId.ObjectId] = right;
        }

        /// <summary>
        /// Delegates to MergeTools.Merge on the two Items maps.
        /// </summary>
        public void Merge(SourceLinkRightCollection source)
        {
            MergeTools.Merge(Items, source.Items);
        }

        /// <summary>
        /// Creates no levels and returns false at the first missing key.
        /// </summary>
        public bool Contains(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, Guid tag)
        {
            if (Items.TryGetValue(subjectId, out var innerItems) && innerItems.TryGetValue(objectId.TypeId, out var ii) && ii.TryGetValue(tag, out var iii))
            {
                return iii.ContainsKey(objectId.ObjectId);
            }
            return false;
        }

        public virtual void Clear()
        {
            Items.Clear();
        }

        /// <summary>
        /// Yields the live per-subject maps, not copies.
        /// </summary>
        public IEnumerator<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<Guid, Dictionary<int, Right>>>>> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
