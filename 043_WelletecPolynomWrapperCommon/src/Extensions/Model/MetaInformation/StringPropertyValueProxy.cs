/*
 * Wraps a string property value and tests text filters against a pattern value. The static Suited
 * chooses a case-sensitive or case-insensitive current-culture comparison from the options and
 * then applies the requested operation. The instance Suited, CompareTo and Equal forward to static
 * members or to StringValueTools. A null string marks the proxy as null, and the containment,
 * prefix and suffix checks then return false instead of throwing.
 */
using System;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.String;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    public class StringPropertyValueProxy : PropertyValueProxy, IStringValue
    {
        #region .ctor

        /// <inheritdoc />
        public StringPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(string.Empty, commonModelRegistry)
        {}

        /// <inheritdoc />
        public string Value { get; }
        /// <inheritdoc />
        public StringPropertyValueProxy(string value, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null) : base(PropertyDefinitionType.String, commonModelRegistry, hash)
        {
            // A null string sets IsNull and leaves Value null. The registry-only constructor
            // passes an empty string, so it never produces a null proxy.
            if (value == null)
            {
                IsNull = true;
                return;
            }
            Value = value;
         }

        #endregion

        public override bool IsFastEqual(int options)
        {
            var op = (StringBasedComparisonOptions) options;
            // Only a case-sensitive comparison is reported as a fast equality.
            return op.HasFlag(StringBasedComparisonOptions.CaseSensitive);
        }

        /// <inheritdoc />
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern, ICommonModelRegistry commonModelRegistry)
        {
            var o = (StringBasedComparisonOperation) operation;
            var op = (StringBasedComparisonOptions) options;

            var caseOption = op.HasFlag(StringBasedComparisonOptions.CaseSensitive);
            // Without CaseSensitive, "Drill" equals "drill". Both modes use the current culture's
            // rules.
            var stringComparison = caseOption ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            // A null pattern object yields a null pattern string instead of an exception.
            var patternStrValue = ((IStringValue) pattern)?.Value;
            var propertyValue = ((IStringValue) propValue).Value;

            switch (o)
            {
                case StringBasedComparisonOperation.None:
                    return false;
                case StringBasedComparisonOperation.Equal:
                    return string.Equals(propertyValue, patternStrValue, stringComparison);
                case StringBasedComparisonOperation.NotEqual:
                    return !string.Equals(propertyValue, patternStrValue, stringComparison);
                case StringBasedComparisonOperation.Contains:
                    // A null property value makes the lifted comparison with 0 false, so Contains
                    // fails, and NotContains below fails the same way. For example, "Drill-10"
                    // with pattern "drill" and no CaseSensitive gives index 0, so the result is
                    // true.
                    return propertyValue?.IndexOf(patternStrValue, stringComparison) >= 0;
                case StringBasedComparisonOperation.IsContained:
                    // The roles are reversed here: value "drill" is contained in pattern
                    // "Drill-10" when case is ignored.
                    return propertyValue != null && patternStrValue?.IndexOf(propertyValue, stringComparison) >= 0;
                case StringBasedComparisonOperation.NotContains:
                    return propertyValue?.IndexOf(patternStrValue, stringComparison) < 0;
                case StringBasedComparisonOperation.IsNotContained:
                    return propertyValue != null && patternStrValue?.IndexOf(propertyValue, stringComparison) < 0;
                case StringBasedComparisonOperation.StartsWith:
                    return propertyValue != null && propertyValue.StartsWith(patternStrValue, stringComparison);
                case StringBasedComparisonOperation.EndsWith:
                    return propertyValue != null && propertyValue.EndsWith(patternStrValue, stringComparison);
                case StringBasedComparisonOperation.Match:
                    // An invalid pattern or a null input surfaces as BasePropertiesException, with
                    // the cause kept in OriginalException.
                    try
                    {
                        // The pattern matches anywhere unless it is anchored, so "10" matches
                        // "Drill-10". Case-insensitive mode adds RegexOptions.IgnoreCase.
                        return System.Text.RegularExpressions.Regex.Match(
                            propertyValue,
                            patternStrValue,
                            caseOption ? System.Text.RegularExpressions.RegexOptions.None : System.Text.RegularExpressions.RegexOptions.IgnoreCase).Success;
                    }
                    catch (Exception e)
                    {
                        throw new BasePropertiesException(
                            StringResources.MetaInformationPropertyValueProxyException,
                            StringResources.MetaInformationExceptionsForMoreDetailsSee, Array.Empty<object>())
                        {
                            OriginalException = e
                        };
                    }
                case StringBasedComparisonOperation.Iso13399:
                    try
                    {
                        // Проверяется отдельно по причинам нестабиьльной работы регулярок
                        return Common.ComparisonOperationIso13399.ISO13399(propertyValue, patternStrValue);
                    }
                    catch (Exception)
                    {
                        // Any failure in the ISO 13399 check counts as no match, whereas Match
                        // rethrows its failures.
                        return false;
                    }
                case StringBasedComparisonOperation.NullValue:
                    // A null-value check never matches here, and AnyValue always does.
                    return false;// можно запретить тригерами
                case StringBasedComparisonOperation.AnyValue:
                    return true;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <inheritdoc />
        public override bool Suited(int operation, int options, IPropertyValueCommon pattern)
        {
            return Suited(this, operation, options, pattern, CommonModelRegistry);
        }

        /// <inheritdoc />
        public override string AsString()
        {
            // Returns null for a null proxy.
            return Value;
        }

        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            var vl = (IStringValue)otherValue;
            // A null other value compares as smaller and returns 1. A value that is not a string
            // makes the cast above throw.
            if (vl == null)
            {
                return 1;
            }

            return StringValueTools.Compare((IStringValue)propValue, vl);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon otherValue)
        {
            // A value of another type is unequal rather than an error.
            return otherValue is IStringValue vl && StringValueTools.Equal(this, vl);
        }

        /// <inheritdoc />
        public override byte[] ToBytes()
        {
            return StringValueTools.GetBytes(this);
        }
    }
}
