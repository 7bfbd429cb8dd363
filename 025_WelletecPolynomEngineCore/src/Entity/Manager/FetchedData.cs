/*
 * Collects core objects and role members by identifier and exposes them read-only, while internal
 * methods add entries. For a given identifier, the first value stored is kept.
 */
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Engine.Core.Interfaces.Private;
using System.Collections.Generic;

namespace Welletec.Polynom.Engine.Core.Entity.Manager;

public class FetchedData
{
    private readonly Dictionary<CoreObjectIdentifier, ICoreObject> _coreObjects = new Dictionary<CoreObjectIdentifier, ICoreObject>();
    private readonly Dictionary<CoreObjectIdentifier, IRoleMember> _members = new Dictionary<CoreObjectIdentifier, IRoleMember>();

    /// <summary>
    /// Returns the live dictionary rather than a copy, so later additions show through to readers.
    /// </summary>
    public IReadOnlyDictionary<CoreObjectIdentifier, ICoreObject> Objects => _coreObjects;

    public IReadOnlyDictionary<CoreObjectIdentifier, IRoleMember> Members => _members;

    internal void AddObjects(IEnumerable<ICoreObject> coreObjects)
    {
        foreach (ICoreObject o in coreObjects)
        {
            // TryAdd ignores a later object with an already stored identifier instead of throwing
            // as Add would.
            _coreObjects.TryAdd(o.Identifier, o);
        }
    }

    internal void AddMembers(IEnumerable<KeyValuePair<CoreObjectIdentifier, IRoleMember>> members)
    {
        foreach (KeyValuePair<CoreObjectIdentifier, IRoleMember> pair in members)
        {
            // Members are keyed by the pair's key, not by the member, and duplicate keys are
            // skipped.
            _members.TryAdd(pair.Key, pair.Value);
        }
    }
}
