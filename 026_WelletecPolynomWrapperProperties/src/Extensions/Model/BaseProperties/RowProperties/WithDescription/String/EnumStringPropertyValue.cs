/*
 * Wraps the stored data of a string enumeration property value and presents the chosen item both
 * as a model wrapper and as a plain value item. Reading Value builds a wrapper from Data.Value
 * through the registry's factory on every call, and setting it stores the wrapper's underlying
 * data, or null. Conversion to a proxy, bytes, comparison and pattern matching are handed to the
 * proxy and value-tool helpers. Equality checks the type first, then the hash, then the tool
 * comparison. Data change notices for Value are raised again after the base class handles them.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using ValueEnumStringItem = Welletec.Polynom.Common.Values.EnumWithDescription.String.EnumStringItem;
using IValueEnumStringItem = Welletec.Polynom.Common.Values.EnumWithDescription.String.IEnumStringItem;
using IValueEnumWithDescriptionItem = Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String
{
    public class EnumStringPropertyValue : EnumWithDescriptionPropertyValue, IEnumStringPropertyValue
    {
        private readonly IPropertiesModelRegistry _registry;

        public EnumStringPropertyValue(IEnumStringPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public new IEnumStringPropertyValueData Data => (IEnumStringPropertyValueData) base.Data;

        public new IEnumStringItem Value
        {
            get => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumStringItem(Data.Value);
            // A null item clears the stored value through the null-conditional access.
            set => Data.Value = value?.Data;
        }

        protected override IEnumWithDescriptionItem? GetValue()
        {
            return Value;
        }

        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.EnumString;
        }

        public override PropertyValueProxy ToProxy()
        {
            // The proxy receives a detached value item built by GetEnumStringItem, or null when no
            // item is set.
            return new EnumPropertyValueStringProxy(GetEnumStringItem(Value), Registry.CommonModelRegistry, null);
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon? pattern)
        {
            return EnumPropertyValueStringProxy.Suited(this, operation, options, pattern);
        }

        public override int CompareTo(IPropertyValueCommon? otherValue)
        {
            return EnumPropertyValueStringProxy.CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon? otherValue)
        {
            // The pattern match rejects null and other value types, and comparing hashes first
            // rejects most differing values before the full EnumStringValueTools.Equal check runs.
            return otherValue is IEnumStringValue value && Hash == otherValue.Hash && EnumStringValueTools.Equal(this, value);
        }

        public override byte[] ToBytes()
        {
            return EnumStringValueTools.GetBytes(this);
        }

        /// <summary>
        /// The explicit implementation sends the interface's Item to the typed Item below.
        /// </summary>
        IValueEnumWithDescriptionItem? IEnumWithDescriptionValue.Item => Item;

        public new IValueEnumStringItem? Item => GetEnumStringItem(Value);

        private static ValueEnumStringItem? GetEnumStringItem(IEnumStringItem? enumItemWithDescriptionString)
        {
            if (enumItemWithDescriptionString == null)
                return null;

            // Every call builds a new value item from the wrapper's Value and Description,
            // separate from the stored data object.
            return new ValueEnumStringItem(enumItemWithDescriptionString.Value, enumItemWithDescriptionString.Description);
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // Only changes to Data.Value produce an extra Value notification here.
            if (memberName == nameof(Data.Value))
                OnPropertyChanged(nameof(Value));
        }
    }
}
