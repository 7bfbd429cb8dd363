/*
 * Wraps enum property data so that the selected definition item is read and written through
 * Data.Value. The string Value is a lazily built calculated member. It recomputes from RowItem and
 * re-subscribes to the current item's Value. Suitability and comparison go to
 * EnumPropertyValueProxy, and byte conversion to EnumValueTools.
 */
using Polynom.Values;
using System.Collections.Generic;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Extensions;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Members;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;

public class EnumPropertyValue : PropertyValue, IEnumPropertyValue
{
    /// <summary>
    /// Null until Value is first read, then reused.
    /// </summary>
    private ICalculatedMember<string> _valueMember;
    private readonly IPropertiesModelRegistry _registry;

    public EnumPropertyValue(IEnumPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
    {
        _registry = registry;
    }

    public IEnumPropertyValueData Data => (IEnumPropertyValueData)base.Data;

    public IEnumPropertyDefinitionItem RowItem
    {
        // Each read asks the factory for an item built from Data.Value instead of caching one.
        get => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumPropertyDefinitionItem(Data.Value);
        // Null clears Data.Value; otherwise the item's underlying data is stored, not the item.
        set => Data.Value = value != null ? value.Data : null;
    }

    /// <summary>
    /// The ??= keeps one calculated member, fed by CalculateValue and SubscribeValue.
    /// </summary>
    public string Value => (_valueMember ??= _registry.CommonModelRegistry.MembersFactory.CreateCalculatedMember(this, CalculateValue, nameof(Value), SubscribeValue)).Value;

    private string CalculateValue() => ((ISimpleRowPropertyDefinitionItem)RowItem)?.Value;

    private IList<IPublisher> SubscribeValue()
    {
        // RowItem is always watched, so changing the selection triggers recalculation; the item's
        // Value is added only when an item exists.
        var publishers = new List<IPublisher> { new MemberProxy(this, nameof(RowItem)) };
        var item = RowItem;
        if (item != null)
            publishers.Add(new MemberProxy(item, nameof(Value)));
        return publishers;
    }

    public int Index
    {
        get { return ((IEnumPropertyDefinition)Definition).Items.IndexOf(RowItem); }
    }
    
    public override PropertyDefinitionType GetPropertyValueType() => PropertyDefinitionType.Enum;

    public override PropertyValueProxy ToProxy() => new EnumPropertyValueProxy(RowItem != null ? new EnumItem(((ISimpleRowPropertyDefinitionItem)RowItem).Value) : null, _registry.CommonModelRegistry);

    public override bool Suited(int operation, int options, IPropertyValueCommon pattern) => EnumPropertyValueProxy.Suited(this, operation, options, pattern);

    public override int CompareTo(IPropertyValueCommon otherValue) => EnumPropertyValueProxy.CompareTo(this, otherValue);

    /// <summary>
    /// The other value must be an IEnumValue with an equal Hash before EnumValueTools compares
    /// them.
    /// </summary>
    public override bool Equal(IPropertyValueCommon otherValue) => otherValue is IEnumValue value && Hash == otherValue.Hash && EnumValueTools.Equal(this, value);

    public EnumItem Item => RowItem != null ? new EnumItem(((ISimpleRowPropertyDefinitionItem)RowItem).Value) : null;

    public override byte[] ToBytes() => EnumValueTools.GetBytes(this);

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);

        // A Value change is also raised as a RowItem change, so RowItem listeners are notified.
        if (memberName == nameof(Value))
            OnPropertyChanged(nameof(RowItem));
    }
}
