/*
 * Wraps an enum-with-description int item as an EnumInt property value that can be ordered, tested
 * for equality, turned into bytes and matched against a pattern. Comparison, equality and byte
 * conversion go to EnumIntValueTools, while Suited builds an EnumIntCompareOperator and calls the
 * method for the requested operation. Non-generic IComparable lets general-purpose comparers order
 * these values, as the Max and Min calls in EnumIntPropertyDefinitionMetadata need. A null item
 * marks the value as null and leaves Item unset.
 */
using System;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumWithDescription;
using Welletec.Polynom.Common.Values.EnumWithDescription.Int;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription
{
    public class EnumPropertyValueIntProxy : PropertyValueProxy, IEnumIntValue, IComparable
    {
        /// <summary>
        /// Creates a null value by passing no item to the main constructor.
        /// </summary>
        public EnumPropertyValueIntProxy(ICommonModelRegistry commonModelRegistry) : this(null, commonModelRegistry)
        {
        }

        public EnumPropertyValueIntProxy(IEnumIntItem value, ICommonModelRegistry commonModelRegistry,
            ValueHash? hash = null) : base(PropertyDefinitionType.EnumInt, commonModelRegistry, hash)
        {
            if (value == null)
            {
                IsNull = true;
                return;
            }

            Item = value;
        }

        public IEnumIntItem Item { get; }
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
            var other = (IEnumIntValue) otherValue;
            if (other == null)
            {
                return 1;
            }

            return EnumIntValueTools.Compare((IEnumIntValue)propValue, other);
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
            return otherValue is IEnumIntValue right && EnumIntValueTools.Equal(this, right);
        }

        public override byte[] ToBytes()
        {
            return EnumIntValueTools.GetBytes(this);
        }
        
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var compOp = (EnumIntComparisonOperation) operation;
            // Without a pattern only AnyValue matches; every other operation, NullValue included,
            // returns false.
            if (pattern == null)
            {
                return compOp == EnumIntComparisonOperation.AnyValue;
            }

            var enumIntOptions = (EnumIntComparisonOptions) options;

            var enumIntItem = ((IEnumIntValue) propValue).Item;
            var patternEnumIntItem = ((IEnumIntValue) pattern).Item;

            var compareOperator = new EnumIntCompareOperator(enumIntItem, patternEnumIntItem, enumIntOptions);
            switch (compOp)
            {
                // Once a pattern is present, None and NullValue never match and AnyValue always
                // does.
                case EnumIntComparisonOperation.None:
                    return false;
                case EnumIntComparisonOperation.Equal:
                    return compareOperator.Equal();
                case EnumIntComparisonOperation.NotEqual:
                    return compareOperator.NotEqual();
                // Example: item value 5 against pattern value 3 gives Greater and GreaterOrEqual
                // true and Less and LessOrEqual false; descriptions play no part here.
                case EnumIntComparisonOperation.Greater:
                    return compareOperator.Greater();
                case EnumIntComparisonOperation.LessOrEqual:
                    return compareOperator.LessOrEqual();
                case EnumIntComparisonOperation.Less:
                    return compareOperator.Less();
                case EnumIntComparisonOperation.GreaterOrEqual:
                    return compareOperator.GreaterOrEqual();
                // The four containment cases behave like Equal and NotEqual, so value and
                // description must both match.
                case EnumIntComparisonOperation.Contains:
                    return compareOperator.Contains();
                case EnumIntComparisonOperation.NotContains:
                    return compareOperator.NotContains();
                case EnumIntComparisonOperation.IsContained:
                    return compareOperator.IsContained();
                case EnumIntComparisonOperation.IsNotContained:
                    return compareOperator.IsNotContained();
                case EnumIntComparisonOperation.NullValue:
                    return false;
                case EnumIntComparisonOperation.AnyValue:
                    return true;
            }

            throw new ArgumentOutOfRangeException();
        }
        
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)  => Suited(this, operation, options, pattern);
    }
}
