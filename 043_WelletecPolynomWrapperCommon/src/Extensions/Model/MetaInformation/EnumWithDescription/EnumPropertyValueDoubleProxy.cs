/*
 * Wraps an enum-with-description double item as an EnumDouble property value that can be ordered,
 * tested for equality, turned into bytes and matched against a pattern. Comparison, equality and
 * byte conversion go to EnumDoubleValueTools, while Suited builds an EnumDoubleCompareOperator and
 * calls the method for the requested operation. Besides the property-value comparison it
 * implements non-generic IComparable, so general-purpose comparers can order these values. A null
 * item marks the value as null and leaves Item unset.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Double;
using Welletec.Polynom.Common.Values;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumPropertyValueDoubleProxy : PropertyValueProxy, IEnumDoubleValue, IComparable
    {
        /// <summary>
        /// Creates a null value by passing no item to the main constructor.
        /// </summary>
        public EnumPropertyValueDoubleProxy(ICommonModelRegistry commonModelRegistry) : this(null, commonModelRegistry)
        {
        }

        public EnumPropertyValueDoubleProxy(IEnumDoubleItem value, ICommonModelRegistry commonModelRegistry,
            ValueHash? hash = null) : base(PropertyDefinitionType.EnumDouble, commonModelRegistry, hash)
        {
            if (value == null)
            {
                IsNull = true;
                return;
            }

            Item = value;
        }

        public IEnumDoubleItem Item { get; }
        IEnumWithDescriptionItem IEnumWithDescriptionValue.Item => Item;

        /// <summary>
        /// A null value yields an empty string; otherwise the double is formatted with the current
        /// culture's default format.
        /// </summary>
        public override string AsString() => Item?.Value.ToString() ?? string.Empty;

        /// <summary>
        /// A null other ranks this value above it with 1; a non-null value of another kind makes
        /// the cast throw InvalidCastException.
        /// </summary>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var other = (IEnumDoubleValue) otherValue;
            if (other == null)
            {
                return 1;
            }

            return EnumDoubleValueTools.Compare((IEnumDoubleValue)propValue, other);
        }

        public override int CompareTo(IPropertyValueCommon otherValue) => CompareTo(this, otherValue);

        /// <summary>
        /// Non-generic entry point that forwards to the property-value comparison; an argument that
        /// is not an IPropertyValueCommon throws InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((IPropertyValueCommon) obj);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // The type test turns null or a value of another kind into false instead of an
            // exception.
            return otherValue is IEnumDoubleValue right && EnumDoubleValueTools.Equal(this, right);
        }

        public override byte[] ToBytes()
        {
            return EnumDoubleValueTools.GetBytes(this);
        }
        
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var compOp = (EnumDoubleComparisonOperation) operation;
            // Without a pattern only AnyValue matches; every other operation, NullValue included,
            // returns false.
            if (pattern == null)
            {
                return compOp == EnumDoubleComparisonOperation.AnyValue;
            }

            // The options are passed on to the operator unchanged.
            var enumIntOptions = (EnumDoubleComparisonOptions) options;

            var enumIntItem = ((IEnumDoubleValue) propValue).Item;
            var patternEnumIntItem = ((IEnumDoubleValue) pattern).Item;

            var compareOperator = new EnumDoubleCompareOperator(enumIntItem, patternEnumIntItem, enumIntOptions);
            switch (compOp)
            {
                // Once a pattern is present, None and NullValue never match and AnyValue always
                // does.
                case EnumDoubleComparisonOperation.None:
                    return false;
                case EnumDoubleComparisonOperation.Equal:
                    return compareOperator.Equal();
                case EnumDoubleComparisonOperation.NotEqual:
                    return compareOperator.NotEqual();
                // The four ordering cases compare this item against the pattern item through the
                // operator.
                case EnumDoubleComparisonOperation.Greater:
                    return compareOperator.Greater();
                case EnumDoubleComparisonOperation.LessOrEqual:
                    return compareOperator.LessOrEqual();
                case EnumDoubleComparisonOperation.Less:
                    return compareOperator.Less();
                case EnumDoubleComparisonOperation.GreaterOrEqual:
                    return compareOperator.GreaterOrEqual();
                case EnumDoubleComparisonOperation.Contains:
                    return compareOperator.Contains();
                case EnumDoubleComparisonOperation.NotContains:
                    return compareOperator.NotContains();
                case EnumDoubleComparisonOperation.IsContained:
                    return compareOperator.IsContained();
                case EnumDoubleComparisonOperation.IsNotContained:
                    return compareOperator.IsNotContained();
                case EnumDoubleComparisonOperation.NullValue:
                    return false;
                case EnumDoubleComparisonOperation.AnyValue:
                    return true;
            }

            // Reached only by an operation code outside the handled cases.
            throw new ArgumentOutOfRangeException();
        }
        
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)  => Suited(this, operation, options, pattern);
    }
}
