/*
 * Wraps a property owner as a scope entry that carries an optional set of property qualifiers and
 * lazily resolves them into the owner's properties. Equality and hashing follow the owner's
 * identifier, so two entries for the same owner can be merged by uniting their qualifier sets. The
 * resolved property list is cached on first read, so qualifiers set or merged afterwards do not
 * change it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Engine.Common.Identificable;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership.OwnerProperties;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Scopes;

public class PropertyOwnerScopeItem : IPropertyOwnerScopeItem
{
    private List<IProperty> _properties;

    public PropertyOwnerScopeItem(IPropertyOwner propertyOwner, IObjectIdGenerator objectIdGenerator)
    {
        // The item's own object id comes from the generator and is separate from the owner
        // Identifier used for equality.
        var identifier = objectIdGenerator.GenerateObjectId(nameof(PropertyOwnerScopeItem));
        TypeId = identifier.TypeId;
        ObjectId = identifier.Id;

        PropertyOwner = propertyOwner;
        PropertyQualifiers = null;
    }

    public IPropertyOwner PropertyOwner { get; }

    public PropertyQualifiers PropertyQualifiers { get; set; }

    public int ObjectId { get; }

    public short TypeId { get; }

    public CoreObjectIdentifier Identifier => PropertyOwner.Identifier;

    /// <summary>
    /// Смерджить с rhsPropertyOwnerScopeItem
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    public void MergePropertyQualifiers(IPropertyOwnerScopeItem rhsPropertyOwnerScopeItem)
    {
        if (rhsPropertyOwnerScopeItem == null)
        {
            return;
        }

        // A null argument is ignored, but merging entries for different owners throws
        // InvalidOperationException.
        if (!Equals(rhsPropertyOwnerScopeItem))
        {
            throw new InvalidOperationException();
        }
        if (rhsPropertyOwnerScopeItem.PropertyQualifiers == null)
        {
            return;
        }

        var lhsPropertyQualifiers = PropertyQualifiers;
        var rhsPropertyQualifiers = rhsPropertyOwnerScopeItem.PropertyQualifiers;

        // If either side is null, the other reference is kept as is; otherwise the current set is
        // replaced by a new set built from their union, e.g. {A,B} and {B,C} give {A,B,C}.
        var resultProperyQualifiers = lhsPropertyQualifiers == null || rhsPropertyQualifiers == null
            ? lhsPropertyQualifiers ?? rhsPropertyQualifiers
            : new PropertyQualifiers(lhsPropertyQualifiers.Union(rhsPropertyQualifiers));

        PropertyQualifiers = resultProperyQualifiers;
    }

    public bool Equals(IPropertyOwnerScopeItem other)
    {
        // Only owner identifiers are compared, so qualifier sets play no part.
        return other == null ? false : Identifier.Equals(other.Identifier);
    }

    public override int GetHashCode()
    {
        return Identifier.GetHashCode();
    }

    #region IPropertyOwnerScopeItem

    public bool WriteAccess => false;

    public IReadOnlyList<IProperty> Properties
    {
        get
        {
            if (_properties != null)
            {
                return _properties;
            }

            // A null qualifier set resolves like an empty one.
            var propertyQualifiers = PropertyQualifiers ?? new PropertyQualifiers();
            // A dead owner yields an empty list; otherwise each qualifier is looked up among the
            // owner's properties and unmatched ones are dropped.
            _properties = PropertyOwner.IsAlive
                ? propertyQualifiers
                    .Select(t => PropertyOwner.GetOwnerProperties(false).GetProperty(t, true, true))
                    .Where(t => t != null)
                    .ToList()
                : [];

            return _properties;
        }
    }

    public Polynom.Engine.Core.Entity.CoreObjectStorageType StorageType => Polynom.Engine.Core.Entity.CoreObjectStorageType.Persistent;


    #endregion

}
