/*
 * Splits a list of property owners into those whose data is newly created or transient and the
 * persistent rest, and collects the persistent owners' identifiers.
 */
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

public readonly struct Owners
{
    public List<IPropertyOwner> PersistentOwners { get; }

    public List<object> PersistentOwnerIds { get; }

    public List<IPropertyOwner> NonPersistentOwners { get; }

    public IEnumerable<IPropertyOwner> All => PersistentOwners.Union(NonPersistentOwners);

    public Owners(IList<IPropertyOwner> owners)
    {
        NonPersistentOwners = owners.Where(t => t.Data.IsCreated || t.Data.IsTransient).ToList();

        // Except has set semantics, so duplicate owners in the input appear only once here.
        PersistentOwners = owners.Except(NonPersistentOwners).ToList();

        PersistentOwnerIds = PersistentOwners.Select(t => (object)t.Data.Identifier).ToList();
    }
}
