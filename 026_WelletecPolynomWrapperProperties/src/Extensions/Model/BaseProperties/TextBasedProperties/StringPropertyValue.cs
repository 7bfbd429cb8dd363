/*
 * Wraps a string-valued data object as a property value. Value reads and writes straight through
 * Data, while matching, ordering, proxy creation and byte serialization are delegated to
 * StringPropertyValueProxy and StringValueTools. Member-change notifications for Value are
 * re-raised as property-changed events.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.Ownership;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;

public class StringPropertyValue : PropertyValue, IStringPropertyValue
{
    public StringPropertyValue(
        IStringPropertyValueData data,
        IPropertiesModelRegistry registry,
        ISubscriptionsManager subscriptionsManager)
        : base(data, registry, subscriptionsManager)
    {
    }
        
    /// <summary>
    /// Narrows base.Data to the string data interface; the constructor only accepts
    /// IStringPropertyValueData, so the cast matches what was passed in.
    /// </summary>
    public IStringPropertyValueData Data => (IStringPropertyValueData) base.Data;

    #region Implementation of IStringValue

    public string Value
    {
        get => Data.Value;
        set => Data.Value = value;
    }

    #endregion

    #region Overrides of PropertyValue

    public override PropertyDefinitionType GetPropertyValueType()
    {
        return PropertyDefinitionType.String;
    }

    public override PropertyValueProxy ToProxy()
    {
        // The proxy receives the Value current at call time, not a link back to Data.
        return new StringPropertyValueProxy(Value, Registry.CommonModelRegistry);
    }

    public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
    {
        return StringPropertyValueProxy.Suited(this, operation, options, pattern, Registry.CommonModelRegistry);
    }
    public override int CompareTo(IPropertyValueCommon otherValue)
    {
        return StringPropertyValueProxy.CompareTo(this, otherValue);
    }

    public override bool Equal(IPropertyValueCommon otherValue)
    {
        // A value that is not an IStringValue always gives false; the Hash check rejects differing
        // values before the full string comparison runs.
        return otherValue is IStringValue v && Hash == otherValue.Hash && StringValueTools.Equal(this, v);
    }

    public override byte[] ToBytes()
    {
        return StringValueTools.GetBytes(this);
    }

    #endregion

    #region Overrides of PropertyValue

    protected override void ProcessMemberChangedEvent(string memberName)
    {
        base.ProcessMemberChangedEvent(memberName);
        // Base handling runs first, then a change to Value is also announced under the name Value.
        if (memberName == nameof(Value))
        {
            OnPropertyChanged(nameof(Value));
        }
    }

    #endregion
}
