/*
 * Defines a set-typed property. It turns string sets into set value data, serializes that data
 * together with a hash of its bytes, and assigns values to owners either directly or through a
 * wide operation. The string-set paths go through CreateSetPropertyValueData. Serialized output is
 * built only in the SetToData overload that takes data.
 */
#nullable enable
namespace Welletec.Polynom.Api.Objects;

using Welletec.Polynom.Api.Collections;
using System.Linq;
using System.Collections.Generic;
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;
using Welletec.Polynom.Api.DataContract.Objects;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Common;

internal class SetPropertyDefinition : SimpleRowPropertyDefinition, ISetPropertyDefinition
{
    private ManagedApiCollection? _items;

    public SetPropertyDefinition(ApiObjectMeta apiObjectMeta, int objectId) : base(apiObjectMeta, objectId)
    {
    }

    /// <summary>
    /// Declares its own Items and AddItem with the set-specific meta, which hides the base members
    /// of the same names. A reference typed as the base class reaches the base versions instead.
    /// </summary>
    public IApiReadOnlyCollection<ISetPropertyDefinitionItem> Items => EnsureManagedCollection<ISetPropertyDefinitionItem>(Meta.SetPropertyDefinition.Items, ref _items)!;

    public ISetPropertyValue? AssignSetPropertyValue(IPropertyValueOwner? owner, IContract? contract, ISet<string>? value)
    {
        return (ISetPropertyValue?)AssignPropertyValue(owner, contract, CreateSetPropertyValueData(value));
    }

    public void AssignSetPropertyValue(IWideOperation? wideOperation, IPropertyValueOwner? owner, IContract? contract, ISet<string>? value)
    {
        // A null wide operation falls back to immediate assignment, and the returned value is
        // dropped because this overload returns void.
        if (wideOperation == null)
        {
            AssignSetPropertyValue(owner, contract, value);
            return;
        }
        // Here the ISet binds to the IEnumerable overload of SetToData, which rebuilds a hash set
        // before serializing.
        AssignPropertyValueWide(wideOperation, this, owner, contract, value == null ? null : SetToData(value));
    }

    public ISetPropertyDefinitionItem AddItem(string item)
    {
        return ProxyClient.Execute<ISetPropertyDefinitionItem, ISetPropertyDefinition>(this, Meta.SetPropertyDefinition.AddItemByItem, [item])!;
    }

    public ISetPropertyValue? AssignSetPropertyValue(IPropertyValueOwner? owner, IContract? contract, ISetPropertyValueData? data)
    {
        return (ISetPropertyValue?)AssignPropertyValue(owner, contract, data);
    }

    /// <summary>
    /// A null set gives null data, as the wide assignment sends; the default value uses an empty
    /// list instead, so a missing set and an empty set are not the same here.
    /// </summary>
    public ISetPropertyValueData? CreateSetPropertyValueData(ISet<string>? value)
    {
        return value == null ? null : new SetPropertyValueData(this, value.ToList());
    }

    public override ApiPropValueData? ToApiPropValueDataSerialize(IPropertyValueData? propertyValue)
    {
        // Null stays null. Any other value must be an ISetValue or the cast throws, and only the
        // Value strings of its items are re-serialized.
        return propertyValue is null ? null : SetToData(((ISetValue)propertyValue).SetItems.Select(item => item.Value));
    }

    public ApiPropValueData SetToData(ISetPropertyValueData setPropertyValueData)
    {
        // The hash is taken over the bytes of the data. The cast to the concrete
        // SetPropertyValueData throws for any other implementation of ISetPropertyValueData.
        return new ApiPropValueData(PropertyType.Set, ValueHash.Create(setPropertyValueData.ToBytes()), ((SetPropertyValueData)setPropertyValueData).SerializableEnumItemDatas);
    }

    public ApiPropValueData SetToData(IEnumerable<string> value)
    {
        // ToHashSet drops duplicates, so the sequence a, a, b serializes as the two items a and b;
        // a null sequence throws.
        return SetToData(CreateSetPropertyValueData(value.ToHashSet()));
    }

    public override IPropertyValueData? GetDefaultPropertyValueData()
    {
        return new SetPropertyValueData(this, []);
    }

    public override IPropertyValueData? ToApiPropValueDataDeserializeInternal(object propertyValue)
    {
        return CreateSetPropertyValueData((ISet<string>?)propertyValue);
    }
}
