/*
 * Implements a property value whose Value is an enum-int item. The getter wraps Data.Value through
 * the registry factory on each read, and the setter stores the item's data or null. Matching,
 * ordering, equality and byte conversion call the static helpers of EnumPropertyValueIntProxy and
 * EnumIntValueTools, passing this instance. Item and ToProxy use a plain EnumIntItem built from
 * the wrapper's value and description. CompareTo(object) casts its argument and routes it to the
 * IPropertyValueCommon comparison.
 */
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Common.Subscriptions;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int
{
    public class EnumIntPropertyValue : EnumWithDescriptionPropertyValue, IEnumIntPropertyValue
    {
        /// <summary>
        /// The registry supplies both the item factory and the common registry used by ToProxy.
        /// </summary>
        private readonly IPropertiesModelRegistry _registry;

        public EnumIntPropertyValue(IEnumIntPropertyValueData data, IPropertiesModelRegistry registry, ISubscriptionsManager subscriptionsManager) : base(data, registry, subscriptionsManager)
        {
            _registry = registry;
        }

        public new IEnumIntPropertyValueData Data => (IEnumIntPropertyValueData)base.Data;

        public IEnumIntItem Value
        {
            get 
            {
                return _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumIntItem(Data.Value);
            }
            set 
            {
                // Assigning null clears the stored item rather than throwing.
                Data.Value = value != null ? value.Data : null;
            }
        }

        protected override IEnumWithDescriptionItem GetValue()
        {
            return Value;
        }

        /// <summary>
        /// Reports the value kind as EnumInt regardless of whether an item is set.
        /// </summary>
        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.EnumInt;
        }

        public override PropertyValueProxy ToProxy()
        {
            // With no Value set, GetEnumIntItem yields null and the proxy is built with a null
            // item.
            return new EnumPropertyValueIntProxy(GetEnumIntItem(Value), _registry.CommonModelRegistry);
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return EnumPropertyValueIntProxy.Suited(this, operation, options, pattern);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return EnumPropertyValueIntProxy.CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // Any value that is not an IEnumIntValue is unequal without consulting the tools.
            return otherValue is IEnumIntValue enumOtherValue && EnumIntValueTools.Equal(this, enumOtherValue);
        }

        public override byte[] ToBytes()
        {
            return EnumIntValueTools.GetBytes(this);
        }

        /// <summary>
        /// The explicit implementation for the general description interface returns the same item
        /// as the Int-typed Item.
        /// </summary>
        Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem Welletec.Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionValue.Item => Item;

        public Welletec.Polynom.Common.Values.EnumWithDescription.Int.IEnumIntItem Item => GetEnumIntItem(Value);

        private static Welletec.Polynom.Common.Values.EnumWithDescription.Int.EnumIntItem GetEnumIntItem(IEnumIntItem enumItemWithDescriptionInt)
        {
            // Copies only the integer value and the description; a null wrapper item gives a null
            // result.
            return enumItemWithDescriptionInt != null ? new Welletec.Polynom.Common.Values.EnumWithDescription.Int.EnumIntItem(enumItemWithDescriptionInt.Value, ((IEnumWithDescriptionItem)enumItemWithDescriptionInt).Description) : null;
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            switch (memberName)
            {
                // Only Value is forwarded here; the base handles its own members.
                case nameof(Value):
                    OnPropertyChanged(nameof(Value));
                    break;
            }
        }

        public int CompareTo(object obj)
        {
            // Casting this selects the IPropertyValueCommon overload; a non-null obj of another
            // type throws InvalidCastException, while null is passed through.
            return ((IPropertyValueCommon)this).CompareTo((IPropertyValueCommon)obj);
        }
    }
}
