/*
 * Wraps an enum-with-description string item as an EnumString property value that can be compared,
 * tested for equality, turned into bytes and matched against a pattern. Comparison, equality and
 * byte conversion go to EnumStringValueTools, while Suited builds an EnumStringCompareOperator and
 * calls the method for the requested operation. No ordering operations are handled, but
 * containment and an Iso13399 match are. A null item marks the value as null and leaves Item
 * unset.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.String;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumPropertyValueStringProxy : PropertyValueProxy, IEnumStringValue
    {
        /// <summary>
        /// Creates a null value by passing no item to the main constructor.
        /// </summary>
        public EnumPropertyValueStringProxy(ICommonModelRegistry commonModelRegistry) : this(null, commonModelRegistry)
        {
        }

        public EnumPropertyValueStringProxy(IEnumStringItem value, ICommonModelRegistry commonModelRegistry,
            ValueHash? hash = null) : base(PropertyDefinitionType.EnumString, commonModelRegistry, hash)
        {
            if (value == null)
            {
                IsNull = true;
                return;
            }

            Item = value;
        }

        public IEnumStringItem Item { get; }
        IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

        /// <summary>
        /// The string value is returned as is, and a null value yields an empty string.
        /// </summary>
        public override string AsString() => Item?.Value ?? string.Empty;

        /// <summary>
        /// A null other ranks this value above it with 1; a non-null value of another kind makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var other = (IEnumStringValue) otherValue;
            if (other == null)
            {
                return 1;
            }

            return EnumStringValueTools.Compare((IEnumStringValue)propValue, other);
        }

        public override int CompareTo(IPropertyValueCommon otherValue) => CompareTo(this, otherValue);

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // The type test turns null or a value of another kind into false; the hash check
            // rejects differing hashes before the full comparison in EnumStringValueTools runs.
            return otherValue is IEnumStringValue right && Hash == otherValue.Hash && EnumStringValueTools.Equal(this, right);
        }

        public override byte[] ToBytes()
        {
            return EnumStringValueTools.GetBytes(this);
        }
        
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            // Without a pattern only AnyValue matches; every other operation, NullValue included,
            // returns false.
            var compOp = (EnumStringComparisonOperation) operation;
            if (pattern == null)
            {
                return compOp == EnumStringComparisonOperation.AnyValue;
            }

            var enumIntOptions = (EnumStringComparisonOptions) options;

            var enumIntItem = ((IEnumStringValue) propValue).Item;
            var patternEnumIntItem = ((IEnumStringValue) pattern).Item;

            var compareOperator = new EnumStringCompareOperator(enumIntItem, patternEnumIntItem, enumIntOptions);
            switch (compOp)
            {
                // Once a pattern is present, None and NullValue never match and AnyValue always
                // does.
                case EnumStringComparisonOperation.None:
                    return false;
                case EnumStringComparisonOperation.Equal:
                    return compareOperator.Equal();
                case EnumStringComparisonOperation.NotEqual:
                    return compareOperator.NotEqual();
                case EnumStringComparisonOperation.Contains:
                    return compareOperator.Contains();
                case EnumStringComparisonOperation.NotContains:
                    return compareOperator.NotContains();
                case EnumStringComparisonOperation.IsContained:
                    return compareOperator.IsContained();
                case EnumStringComparisonOperation.IsNotContained:
                    return compareOperator.IsNotContained();
                // The Iso13399 case is handled only for string items; its rule lives in
                // EnumStringCompareOperator.
                case EnumStringComparisonOperation.Iso13399:
                    return compareOperator.Iso13399();
                case EnumStringComparisonOperation.NullValue:
                    return false;
                case EnumStringComparisonOperation.AnyValue:
                    return true;
            }

            // Reached by any operation code outside the handled cases, including the ordering
            // codes that the int and double proxies accept.
            throw new ArgumentOutOfRangeException();
        }
        
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)  => Suited(this, operation, options, pattern);
    }
}
