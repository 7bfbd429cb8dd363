/*
 * Wraps a set-typed property value as a list of enum items and gives it the text, ordering,
 * equality and byte forms the property model uses. The static Suited evaluates a set comparison
 * between a value and a pattern. IsContained, NotContains and IsNotContained are built by calling
 * back into its Contains branch, either with the arguments swapped or with the result negated. The
 * instance methods forward to the static ones with this as the first argument.
 */
using Polynom.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.SetValue;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class SetPropertyValueProxy : PropertyValueProxy, ISetValue
    {
        #region .ctor

        /// <inheritdoc />
        public SetPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(new EnumItem[0], commonModelRegistry)
        {

        }

        /// <inheritdoc />
        public IList<EnumItem> SetItems { get; } = new List<EnumItem>();

        /// <inheritdoc />
        public SetPropertyValueProxy(IList<EnumItem> values, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null) : base(PropertyDefinitionType.Set, commonModelRegistry, hash)
        {
            // A null list marks the value as null and leaves SetItems as the empty list from its
            // initializer, so readers still get a collection.
            if (values == null)
            {
                IsNull = true;
                return;
            }

            SetItems = values;
        }
        #endregion

        /// <inheritdoc />
        public override string AsString()
        {
            var elements = string.Empty;
            // Items are sorted by Value before joining, so the text does not depend on insertion
            // order. Items b and a give "[a,b]", and no items give "[]".
            var sortedItems = SetItems.OrderBy(item => item.Value).ToList();
            for (var i = 0; i < sortedItems.Count; i++)
            {
                elements = elements + (i == 0 ? string.Empty : ",") + sortedItems[i].Value;
            }

            return $"[{elements}]";
        }

        /// <inheritdoc />
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var set = (ISetValue)otherValue;
            // A null other value makes this value compare as greater and returns 1. A value that
            // is not a set makes the cast above throw.
            if (set == null)
            {
                return 1;
            }

            return SetValueTools.Compare((ISetValue)propValue, set);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // Equality needs matching hashes as well as equal items, so sets with different hashes
            // are unequal even when SetValueTools would match their items.
            return otherValue is ISetValue set && (Hash == otherValue.Hash && SetValueTools.Equal(this, set));
        }

        /// <inheritdoc />
        public override byte[] ToBytes()
        {
            return SetValueTools.GetBytes(this);
        }

        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            var patternValue = (ISetValue) pattern;
            
            var o = (SetComparisonOperation) operation;
            var op = (SetComparisonOptions) options;
            switch (o)
            {
                case SetComparisonOperation.None:
                    return false;
                case SetComparisonOperation.Equal:
                    return SetValueTools.Equal((ISetValue)propValue, patternValue);
                case SetComparisonOperation.NotEqual:
                    return !SetValueTools.Equal((ISetValue)propValue, patternValue);
                case SetComparisonOperation.Contains:
                    // Items are compared by their Value only. Without PartialEntry, every pattern
                    // value must appear: {a,b} against {b,c} is false, and an empty pattern
                    // passes.
                    var propValStrings = ((ISetValue)propValue).SetItems.Select(item => item.Value).ToArray();
                    var patternValStrings = patternValue.SetItems.Select(item => item.Value).ToArray();
                    // Any - содержит хотя бы один
                    if (op.HasFlag(SetComparisonOptions.PartialEntry))
                    {
                        // With PartialEntry one shared item is enough, so {a,b} against {b,c} is
                        // true, while an empty pattern fails.
                        return propValStrings.Intersect(patternValStrings).Any();
                    }
                    // All - содержит все
                    return propValStrings.Intersect(patternValStrings).Count() == patternValStrings.Length;
                    
                case SetComparisonOperation.IsContained:
                    // Swaps the value and the pattern to ask whether the pattern contains this
                    // value, using the same options.
                    return Suited(pattern, (int)SetComparisonOperation.Contains, options, propValue);
                case SetComparisonOperation.NotContains:
                    return !Suited(propValue, (int)SetComparisonOperation.Contains, options, pattern);
                case SetComparisonOperation.IsNotContained:
                    // Negates IsContained, which itself swaps the arguments.
                    return !Suited(propValue, (int)SetComparisonOperation.IsContained, options, pattern);
                
                // A null-value check never matches here, and AnyValue always does.
                case SetComparisonOperation.NullValue:
                    return false;// можно запретить тригерами
                case SetComparisonOperation.AnyValue:
                    return true;
                default:
                    // Operation codes outside the enum throw.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern);
        }
    }
}
