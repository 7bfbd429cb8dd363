/*
 * Wraps stored enum-double value data as a property value whose current entry can be read, set,
 * compared and serialized. Value builds an item object from the stored data through the factory on
 * each read. Item and ToProxy copy that item into a plain EnumDoubleItem holding only value and
 * description. Matching and ordering are left to EnumPropertyValueDoubleProxy, and equality and
 * bytes to EnumDoubleValueTools.
 */
using System;
using Welletec.Polynom.Common.Subscriptions;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Engine.Core.Interfaces;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double
{
    public class EnumDoublePropertyValue : EnumWithDescriptionPropertyValue, IEnumDoublePropertyValue
    {
        private readonly IPropertiesModelRegistry _registry;
        public EnumDoublePropertyValue(IEnumDoublePropertyValueData data, IPropertiesModelRegistry registry,
            ISubscriptionsManager subscriptionsManager)
            : base(data, registry, subscriptionsManager) { _registry = registry; }

        public IEnumDoublePropertyValueData Data => (IEnumDoublePropertyValueData)base.Data;
        public IEnumDoubleItem Value
        {
            // Each read calls the factory on the current Data.Value.
            get => _registry.PropertyDefinitionsPackageRegistry.ModelObjectsFactory.CreateEnumDoubleItem(Data.Value);
            // Setting null clears the stored value; otherwise only the item's Data is stored.
            set => Data.Value = value?.Data;
        }

        protected override IEnumWithDescriptionItem GetValue()
        {
            return Value;
        }

        public override PropertyDefinitionType GetPropertyValueType()
        {
            return PropertyDefinitionType.EnumDouble;
        }

        public override PropertyValueProxy ToProxy()
        {
            return new EnumPropertyValueDoubleProxy(GetEnumDoubleItem(Value),
                _registry.CommonModelRegistry);
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return EnumPropertyValueDoubleProxy.Suited(this, operation, options, pattern);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return EnumPropertyValueDoubleProxy.CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value of any other kind is never equal, whatever its number.
            return otherValue is IEnumDoubleValue otherDoubleValue && EnumDoubleValueTools.Equal(this, otherDoubleValue);
        }

        public override byte[] ToBytes()
        {
            return EnumDoubleValueTools.GetBytes(this);
        }

        Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionItem Polynom.Common.Values.EnumWithDescription.IEnumWithDescriptionValue.Item => Item;

        public Polynom.Common.Values.EnumWithDescription.Double.IEnumDoubleItem Item => GetEnumDoubleItem(Value);

        /// <summary>
        /// Builds a new plain item from only the value and description, keeping null as null.
        /// </summary>
        private static Polynom.Common.Values.EnumWithDescription.Double.EnumDoubleItem GetEnumDoubleItem(IEnumDoubleItem enumItemWithDescriptionDouble)
        {
            if (enumItemWithDescriptionDouble == null)
            {
                return null;
            }
            return new Polynom.Common.Values.EnumWithDescription.Double.EnumDoubleItem(enumItemWithDescriptionDouble.Value, enumItemWithDescriptionDouble.Description);
        }

        protected override void ProcessMemberChangedEvent(string memberName)
        {
            base.ProcessMemberChangedEvent(memberName);
            // A change to the stored Value member is raised again as a Value property change after
            // the base handling.
            if (memberName == "Value")
            {
                OnPropertyChanged("Value");
            }
        }
        public int CompareTo(object obj)
        {
            // An object that is not an IPropertyValueCommon makes the cast throw
            // InvalidCastException.
            return CompareTo((IPropertyValueCommon)obj);
        }
    }
}
