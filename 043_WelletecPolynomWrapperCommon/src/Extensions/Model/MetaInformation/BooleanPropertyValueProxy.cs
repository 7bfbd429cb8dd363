/*
 * Wraps a bool as a property value. Ordering, equality and byte conversion are delegated to
 * BooleanValueTools through the IBooleanValue interface. The instance CompareTo and Suited forward
 * to static forms that take the value explicitly, so values held only as IPropertyValueCommon can
 * be evaluated the same way.
 */
using System;

using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Boolean;

using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class BooleanPropertyValueProxy : PropertyValueProxy, IBooleanValue
    {
        /// <summary>
        /// Defaults to false when no value is given.
        /// </summary>
        public BooleanPropertyValueProxy(ICommonModelRegistry commonModelRegistry)
            : this(false, commonModelRegistry)
        {
            
        }

        public BooleanPropertyValueProxy(bool value, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null)
            : base(PropertyDefinitionType.Boolean, commonModelRegistry, hash)
        {
            Value = value;
        }

        public bool Value { get; }

        public override string AsString()
        {
            return Value.ToString();
        }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            // Either cast throws InvalidCastException when a value does not implement
            // IBooleanValue; a null otherValue is handed to BooleanValueTools as it is.
            var booleanOtherValue = (IBooleanValue)otherValue;
            return BooleanValueTools.Compare((IBooleanValue)propValue, booleanOtherValue);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value of another kind is unequal rather than an error.
            return otherValue is IBooleanValue booleanOtherValue && BooleanValueTools.Equal(this, booleanOtherValue);
        }

        public override byte[] ToBytes()
        {
            return BooleanValueTools.GetBytes(this);
        }

        /// <summary>
        /// Options are ignored. Equal and NotEqual give opposite results for the same pair.
        /// NullValue never matches a boolean proxy, AnyValue always does, and codes outside the
        /// enum throw ArgumentOutOfRangeException.
        /// </summary>
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var opCode = (BooleanComparisonOperation)operation;
            switch(opCode)
            {
                case BooleanComparisonOperation.None:
                    return false;
                case BooleanComparisonOperation.Equal:
                    return BooleanValueTools.Equal((IBooleanValue)propValue, (IBooleanValue)pattern);
                case BooleanComparisonOperation.NotEqual:
                    return !BooleanValueTools.Equal((IBooleanValue)propValue, (IBooleanValue)pattern);
                case BooleanComparisonOperation.NullValue:
                    return false;
                case BooleanComparisonOperation.AnyValue:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern);
        }
    }
}
