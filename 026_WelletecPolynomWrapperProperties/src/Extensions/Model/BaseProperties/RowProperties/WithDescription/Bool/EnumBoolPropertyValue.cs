/*
 * Holds the value of a boolean enumerated property as a reference to the data of one item. Reading
 * `Value` wraps that data through the registry's factory. Writing it stores the given item's data,
 * or null. `ToProxy` and `Item` copy the selected item into a plain `EnumBoolItem` that holds only
 * its flag and description. Matching, ordering, equality and byte conversion are delegated to
 * static helpers of the proxy and of `EnumBoolValueTools`.
 */
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool
{
    public class EnumBoolPropertyValue : EnumWithDescriptionPropertyValue, IEnumBoolPropertyValue
    {
        private readonly IPropertiesModelRegistry _registry;

        public EnumBoolPropertyValue(IEnumBoolPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public new IEnumBoolPropertyValueData Data
        {
            get
            {
                return (IEnumBoolPropertyValueData)base.Data;
            }
        }

        public new IEnumBoolItem Value
        {
            get
            {
                // On every read, the registry's model factory builds an item wrapper from the
                // data's current value.
                return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumBoolItem(this.Data.Value);
            }
            set
            {
                // Assigning null clears the stored item reference through the null-conditional.
                Data.Value = value?.Data;
            }
        }

        protected override IEnumWithDescriptionItem GetValue()
        {
            return Value;
        }

        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.EnumBool;
        }

        public override PropertyValueProxy ToProxy()
        {
            // Passes a detached copy of the selected item, or null when no item is set.
            return new EnumPropertyValueBoolProxy(GetEnumBoolItem(this.Value), _registry.CommonModelRegistry);
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return EnumPropertyValueBoolProxy.Suited(this, operation, options, pattern);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return EnumPropertyValueBoolProxy.CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            switch (otherValue)
            {
                case IEnumBoolValue typedOtherValue:
                    // Only `IEnumBoolValue` operands are compared. Any other type, and null,
                    // return false below.
                    return EnumBoolValueTools.Equal(this, typedOtherValue);
            }
            return false;
        }

        public override byte[] ToBytes()
        {
            return EnumBoolValueTools.GetBytes(this);
        }

		/// <summary>
		/// The explicit interface member returns the same typed `Item`, so the generic interface
		/// sees the same copy.
		/// </summary>
		Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionValue.Item => Item;

		public new Welletec.Polynom.Common.Values.EnumWithDescription.Bool.IEnumBoolItem Item
        {
            get
            {
                return GetEnumBoolItem(this.Value);
            }
        }

        /// <summary>
        /// Copies `Value` and `Description` into a new common-value item. Later changes to the
        /// model item do not affect this copy. A null input returns null.
        /// </summary>
        private static Welletec.Polynom.Common.Values.EnumWithDescription.Bool.EnumBoolItem GetEnumBoolItem(IEnumBoolItem enumItemWithDescriptionBool)
        {
            if (enumItemWithDescriptionBool == null)
                return null;
            return new Welletec.Polynom.Common.Values.EnumWithDescription.Bool.EnumBoolItem(enumItemWithDescriptionBool.Value, ((IEnumWithDescriptionItem)enumItemWithDescriptionBool).Description);
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            // After the base handling, a change reported under the member name `Value` is raised
            // again as a change of the typed `Value` property.
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                case nameof(Value):
                    OnPropertyChanged(nameof(Value));
                    break;
            }
        }
    }
}
