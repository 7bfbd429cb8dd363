/*
 * Wraps a byte sequence as a binary property value that can be ordered, tested for equality,
 * matched against patterns and turned back into bytes. Equality and pattern matching use the Hash
 * and the signature rather than the raw bytes. Ordering goes through RawValueTools via the
 * IRawValue interface. Instance CompareTo and Suited forward to static forms that take the value
 * as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Raw;

using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class BinaryPropertyValueProxy : PropertyValueProxy, IRawValue
    {
        /// <summary>
        /// Starts from an empty array, so the value is not null and Size is 0.
        /// </summary>
        public BinaryPropertyValueProxy(ICommonModelRegistry commonModelRegistry)
            : this([], commonModelRegistry)
        {
            
        }

        public BinaryPropertyValueProxy(IReadOnlyCollection<byte> value, ICommonModelRegistry commonModelRegistry, ValueHash? valueHash = null)
            : base(PropertyDefinitionType.Binary, commonModelRegistry, valueHash)
        {
            // A null collection marks the value as null; Value then stays null and Size stays 0.
            if(value is null)
            {
                IsNull = true;
                return;
            }

            // An incoming byte[] is kept as it is, not copied, so later changes to that array show
            // through Value and ToBytes; any other collection is copied.
            Value = (value as byte[]) ?? value.ToArray();
            Size = value.Count;
        }

        public byte[] Value { get; }
        public int Size { get; }

        public override Dictionary<string, object> GetPropValueCreateParameters()
        {
            return new Dictionary<string, object>
            {
                { "Hash", Hash },
                { "Signature", GetSignature() }
            };
        }

        public override string AsString()
        {
            // Yields "Size=" with no number when the value is null.
            return $"Size={Value?.Length}";
        }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var otherBinary = (IRawValue)otherValue;
            // True only for a null otherValue, which then sorts below this value; a non-null value
            // that does not implement IRawValue fails at the cast instead.
            if(otherBinary is null)
            {
                return 1;
            }
            var binary = (IRawValue)propValue;
            return RawValueTools.Compare(binary, otherBinary);
        }

        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value of another kind is unequal rather than an error.
            return otherValue is IRawValue && Hash == otherValue.Hash && GetSignature() == otherValue.GetSignature();
        }

        public override byte[] ToBytes() => Value;

        /// <summary>
        /// The options argument plays no part for binary values. NullValue never matches here,
        /// AnyValue always does, and any code outside the enum throws ArgumentOutOfRangeException.
        /// </summary>
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var opCode = (BinaryComparisonOperation)operation;            
            switch(opCode)
            {
                case BinaryComparisonOperation.Equal:
                    return propValue.Hash == pattern.Hash && propValue.GetSignature() == pattern.GetSignature();
                case BinaryComparisonOperation.NotEqual:
                    return propValue.Hash != pattern.Hash || propValue.GetSignature() != pattern.GetSignature();
                case BinaryComparisonOperation.None:
                    return false;
                case BinaryComparisonOperation.NullValue:
                    return false;
                case BinaryComparisonOperation.AnyValue:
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
