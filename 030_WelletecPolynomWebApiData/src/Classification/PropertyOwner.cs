using Welletec.Polynom.Web.Api.Data.Base;
using Welletec.Polynom.Web.Api.Data.Interfaces.Base;

namespace Welletec.Polynom.Web.Api.Data.Classification;

/// <summary>
/// Holds the properties of one owner, kept as a plain list in insertion order; duplicates are not
/// checked.
/// </summary>
public class PropertyOwner : IdentifiableObject
{
    public List<Definition.Contract> SelfContracts { get; set; } = new();

    public List<Property> Properties { get; set; } = new();

    /// <summary>
    /// A null property is ignored rather than added.
    /// </summary>
    public void Add(Property? other)
    {
        if (other == null)
        {
            return;
        }
        this.Properties.Add(other);
    }

    public void Remove(Definition.PropertyDataType type, int objectId)
    {
        // Removes every property of this data type with this object id, so duplicates all go at once.
        this.Properties.RemoveAll(i => i.DataType == type && i.ObjectId == objectId);
    }

    public void Clear()
    {
        this.Properties?.Clear();
    }

    /// <summary>
    /// Counts the property list, not the contracts.
    /// </summary>
    public int Count()
    {
        return this.Properties.Count;
    }
}
