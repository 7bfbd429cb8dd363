/*
 * Stores Right values in a four-level nested dictionary keyed by subject, then object type id,
 * then object id, then member name, and offers lookups, inserts and removals over that tree. Write
 * paths create missing intermediate levels on demand. The removals that take a subject and an
 * object prune levels left empty, so lookups don't meet empty branches. GetRights reads across the
 * tree to collect every subject's member rights for one object. Items is exposed directly and
 * several methods return or store inner dictionaries by reference, so callers and this class share
 * the same mutable maps.
 */
using System.Collections;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Concurrency.Package;

namespace Welletec.Polynom.Engine.Core.AccessControl.Collection;

internal class MemberRightCollection :
    IEnumerable<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>>>
{
    /// <summary>
    /// Levels are subject, then the short TypeId, then the int ObjectId, then the member name.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>> Items { get; } = new();
        
    /// <summary>
    /// Counts subjects only, not individual rights: one subject holding rights on many members
    /// still counts as 1.
    /// </summary>
    public int Count => Items.Count;

    /// <summary>
    /// Scans every subject and keeps only those that have both the object's TypeId and its
    /// ObjectId. Each hit gets a new member dictionary, so adding or removing entries in the result
    /// leaves Items unchanged. Subjects without rights on the object are absent rather than mapped
    /// to empty.
    /// </summary>
    public Dictionary<CoreObjectIdentifier, Dictionary<string, Right>> GetRights(CoreObjectIdentifier objectId)
    {
        var res = new Dictionary<CoreObjectIdentifier, Dictionary<string, Right>>();
        foreach (var item in Items)
        {
            if (item.Value.TryGetValue(objectId.TypeId, out var oByClass) && oByClass.TryGetValue(objectId.ObjectId, out var oByMember))
                res.Add(item.Key, new Dictionary<string, Right>(oByMember));
        }

        return res;
    }

    /// <summary>
    /// Get-or-create for the subject and class levels; the returned dictionary is the live one
    /// inside Items, so entries the caller adds land directly in the collection. If nothing is
    /// added, an empty level stays behind.
    /// </summary>
    public Dictionary<int, Dictionary<string, Right>> CreateRightByObject(CoreObjectIdentifier subjectId, short classId)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }

        if (!byClass.TryGetValue(classId, out var byObject))
        {
            byObject = new Dictionary<int, Dictionary<string, Right>>();
            byClass.Add(classId, byObject);
        }

        return byObject;
    }

    public bool TryGetRightByClass(
        CoreObjectIdentifier subjectId,
        out Dictionary<short, Dictionary<int, Dictionary<string, Right>>> collection)
    {
        return Items.TryGetValue(subjectId, out collection);
    }

    /// <summary>
    /// On a miss the out value is null, not an empty dictionary.
    /// </summary>
    public bool TryGetRightByObject(CoreObjectIdentifier subjectId, short classId,
        out Dictionary<int, Dictionary<string, Right>> byObject)
    {
        if (Items.TryGetValue(subjectId, out var byClass) && byClass.TryGetValue(classId, out byObject))
        {
            return true;
        }
        // Required because when the subject lookup fails, the short-circuit skips the TryGetValue
        // that would assign byObject.
        byObject = null;
        return false;
    }

    public bool TryGetRightByMember(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId,
        out Dictionary<string, Right> byMember)
    {
        // Preset because the short-circuited call below may never assign byMember.
        byMember = null;
        return TryGetRightByObject(subjectId, objectId.TypeId, out var oByClass)
               && oByClass.TryGetValue(objectId.ObjectId, out byMember);
    }


    public bool TryGetRight(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName,
        out Right right)
    {
        if (TryGetRightByObject(subjectId, objectId.TypeId, out var oByClass)
            && oByClass.TryGetValue(objectId.ObjectId, out var oByMember))
            return oByMember.TryGetValue(memberName, out right);
        // When the subject, class or object is missing, the out value is a Right built with 1.
        // When the object exists but the member doesn't, it comes from TryGetValue instead and is
        // default(Right).
        right = new Right(1);
        return false;
    }

    /// <summary>
    /// Overwrites any existing class-level map for this subject via the indexer and stores the
    /// caller's dictionary by reference.
    /// </summary>
    public void AddRightByObject(CoreObjectIdentifier subjectId, short classId,
        Dictionary<int, Dictionary<string, Right>> byObject)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }
        byClass[classId] = byObject;
    }

    /// <summary>
    /// Replaces the whole member map for this object, discarding any members that were already
    /// there.
    /// </summary>
    public void AddRightByMember(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId,
        Dictionary<string, Right> byMember)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }

        if (!byClass.TryGetValue(objectId.TypeId, out var byObject))
        {
            byObject = new Dictionary<int, Dictionary<string, Right>>();
            byClass.Add(objectId.TypeId, byObject);
        }

        byObject[objectId.ObjectId] = byMember;
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException when memberName already exists for this subject and
    /// object. Levels created earlier in the call remain after the throw.
    /// </summary>
    public void Add(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }

        if (!byClass.TryGetValue(objectId.TypeId, out var byObject))
        {
            byObject = new Dictionary<int, Dictionary<string, Right>>();
            byClass.Add(objectId.TypeId, byObject);
        }

        if (!byObject.TryGetValue(objectId.ObjectId, out var byMember))
        {
            byMember = new Dictionary<string, Right>();
            byObject.Add(objectId.ObjectId, byMember);
        }
        byMember.Add(memberName, right);
    }
    
    /// <summary>
    /// Returns true when an existing right was overwritten and false when the member was newly
    /// added.
    /// </summary>
    public bool ReplaceOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }

        if (!byClass.TryGetValue(objectId.TypeId, out var byObject))
        {
            byObject = new Dictionary<int, Dictionary<string, Right>>();
            byClass.Add(objectId.TypeId, byObject);
        }

        if (!byObject.TryGetValue(objectId.ObjectId, out var byMember))
        {
            byMember = new Dictionary<string, Right>();
            byObject.Add(objectId.ObjectId, byMember);
        }

        if (byMember.ContainsKey(memberName))
        {
            byMember[memberName] = right;
            return true;
        }
        byMember.Add(memberName, right);
        return false;
    }

    /// <summary>
    /// Returns true when a right already existed and was left untouched. The new right is stored
    /// only when the result is false.
    /// </summary>
    public bool SkipOrAdd(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        if (!Items.TryGetValue(subjectId, out var byClass))
        {
            byClass = new Dictionary<short, Dictionary<int, Dictionary<string, Right>>>();
            Items.Add(subjectId, byClass);
        }

        if (!byClass.TryGetValue(objectId.TypeId, out var byObject))
        {
            byObject = new Dictionary<int, Dictionary<string, Right>>();
            byClass.Add(objectId.TypeId, byObject);
        }

        if (!byObject.TryGetValue(objectId.ObjectId, out var byMember))
        {
            byMember = new Dictionary<string, Right>();
            byObject.Add(objectId.ObjectId, byMember);
        }

        if (byMember.ContainsKey(memberName))
        {
            return true;
        }
        byMember.Add(memberName, right);
        return false;
    }

    /// <summary>
    /// Prunes bottom-up. For example, removing the only member of the only object of a subject
    /// deletes the subject from Items, and Count drops by 1. Empty levels on the path are also
    /// pruned when the member wasn't found. The result is true only if the member itself was
    /// removed.
    /// </summary>
    public bool Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        var res = false;
        if (Items.TryGetValue(subjectId, out var byClass))
        {
            if (byClass.TryGetValue(objectId.TypeId, out var byObject))
            {
                if (byObject.TryGetValue(objectId.ObjectId, out var byMember))
                {
                    res = byMember.Remove(memberName);
                    if (byMember.Count == 0)
                        byObject.Remove(objectId.ObjectId);
                }
                if (byObject.Count == 0)
                    byClass.Remove(objectId.TypeId);
            }
            if (byClass.Count == 0)
                Items.Remove(subjectId);
        }

        return res;
    }

    /// <summary>
    /// Drops every member right of one object for one subject, then prunes the class and subject
    /// levels if they became empty.
    /// </summary>
    internal void Remove(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId)
    {
        if (Items.TryGetValue(subjectId, out var byClass))
        {
            if (byClass.TryGetValue(objectId.TypeId, out var byObject))
            {
                byObject.Remove(objectId.ObjectId);
                if (byObject.Count == 0)
                    byClass.Remove(objectId.TypeId);
            }
            if (byClass.Count == 0)
                Items.Remove(subjectId);
        }
    }

    /// <summary>
    /// Removes the object from every subject's matching type map. Emptied type and subject levels
    /// are not pruned here, so Count is unaffected. Returns true if at least one subject held the
    /// object.
    /// </summary>
    public bool Remove(IIdentificable identifier)
    {
        var res = false;
        foreach (var keyVal in Items)
        {
            if (keyVal.Value.TryGetValue(identifier.TypeId, out var oById))
                res |= oById.Remove(identifier.ObjectId);
        }

        return res;
    }

    /// <summary>
    /// Drops the subject's whole subtree in one call.
    /// </summary>
    public bool Remove(CoreObjectIdentifier subjectId)
    {
        return Items.Remove(subjectId);
    }

    /// <summary>
    /// True only when the exact member key exists, whatever Right value it holds.
    /// </summary>
    public bool Contains(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName)
    {
        return TryGetRightByObject(subjectId, objectId.TypeId, out var oByClass)
               && oByClass.TryGetValue(objectId.ObjectId, out var oByMember)
               && oByMember.ContainsKey(memberName);
    }

    /// <summary>
    /// True when a member map exists for the object, even an empty one left by CreateRightByObject
    /// or AddRightByMember.
    /// </summary>
    public bool Contains(CoreObjectIdentifier subjectId, IIdentificable identifier)
    {
        return TryGetRightByObject(subjectId, identifier.TypeId, out var oById)
               && oById.ContainsKey(identifier.ObjectId);
    }

    /// <summary>
    /// Only overwrites an existing member right. A missing level anywhere makes this a silent no-op
    /// that creates nothing.
    /// </summary>
    public void Replace(CoreObjectIdentifier subjectId, CoreObjectIdentifier objectId, string memberName, Right right)
    {
        if (Items.TryGetValue(subjectId, out var byClass) && byClass.TryGetValue(objectId.TypeId, out var byObject) 
            && byObject.TryGetValue(objectId.ObjectId, out var byMember) && byMember.ContainsKey(memberName))
        {
            byMember[memberName] = right;
        }
    }

    /// <summary>
    /// Passes this instance's Items first and the source's Items second. How conflicts are handled
    /// is defined by MergeTools.
    /// </summary>
    public void Merge(MemberRightCollection source) => Transactions.MergeTools.Merge(Items, source.Items);

    public void Clear() => Items.Clear();

    /// <summary>
    /// Enumerates Items directly, so changing the collection during a foreach throws
    /// InvalidOperationException from Dictionary.
    /// </summary>
    public IEnumerator<KeyValuePair<CoreObjectIdentifier, Dictionary<short, Dictionary<int, Dictionary<string, Right>>>>>
        GetEnumerator()
    {
        return Items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
