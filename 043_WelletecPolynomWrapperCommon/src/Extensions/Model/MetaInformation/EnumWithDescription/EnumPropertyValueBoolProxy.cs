/*
 * Wraps an enum-with-description bool item as an EnumBool property value, so it can be compared,
 * tested for equality, turned into bytes and matched against a pattern through the common
 * property-value interface. Comparison, equality and byte conversion go to EnumBoolValueTools, and
 * pattern matching builds an EnumBoolCompareOperator for the requested operation. A null item
 * marks the value as null and leaves Item unset. Only Equal, NotEqual, None, NullValue and
 * AnyValue are handled; any other operation code throws.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Bool;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumPropertyValueBoolProxy : PropertyValueProxy, IEnumBoolValue
    {
        /// <summary>
        /// Creates a null value by passing no item to the main constructor.
        /// </summary>
        public EnumPropertyValueBoolProxy(ICommonModelRegistry commonModelRegistry) : this(null, commonModelRegistry)
        {
        }

        public EnumPropertyValueBoolProxy(IEnumBoolItem value, ICommonModelRegistry commonModelRegistry,
            ValueHash? hash = null) : base(PropertyDefinitionType.EnumBool, commonModelRegistry, hash)
        {
            if (value == null)
            {
                IsNull = true;
                return;
            }

            Item = value;
        }

        public IEnumBoolItem Item { get; }
        IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

        /// <summary>
        /// A null value yields an empty string instead of throwing.
        /// </summary>
        public override string AsString() => Item?.Value.ToString() ?? string.Empty;

        /// <summary>
        /// A null other ranks this value above it with 1; a non-null value of another kind makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var other = (IEnumBoolValue) otherValue;
            if (other == null)
            {
                return 1;
            }

            return EnumBoolValueTools.Compare((IEnumBoolValue)propValue, other);
        }

        public override int CompareTo(IPropertyValueCommon otherValue) => CompareTo(this, otherValue);

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // The type test turns null or a value of another kind into false instead of an
            // exception.
            return otherValue is IEnumBoolValue right && EnumBoolValueTools.Equal(this, right);
        }

        public override byte[] ToBytes()
        {
            return EnumBoolValueTools.GetBytes(this);
        }
        
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var compOp = (EnumBoolComparisonOperation) operation;
            // Without a pattern only AnyValue matches; every other operation, NullValue included,
            // returns false.
            if (pattern == null)
            {
                return compOp == EnumBoolComparisonOperation.AnyValue;
            }

            var enumIntOptions = (EnumBoolComparisonOptions) options;

            var enumIntItem = ((IEnumBoolValue) propValue).Item;
            var patternEnumIntItem = ((IEnumBoolValue) pattern).Item;

            var compareOperator = new EnumBoolCompareOperator(enumIntItem, patternEnumIntItem, enumIntOptions);
            switch (compOp)
            {
                // Once a pattern is present, None and NullValue never match and AnyValue always
                // does; an undefined operation code reaches the exception.
                case EnumBoolComparisonOperation.None:
                    return false;
                case EnumBoolComparisonOperation.Equal:
                    return compareOperator.Equal();
                case EnumBoolComparisonOperation.NotEqual:
                    return compareOperator.NotEqual();
                case EnumBoolComparisonOperation.NullValue:
                    return false;
                case EnumBoolComparisonOperation.AnyValue:
                    return true;
            }

            throw new ArgumentOutOfRangeException();
        }
        
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)  => Suited(this, operation, options, pattern);
    }
}
