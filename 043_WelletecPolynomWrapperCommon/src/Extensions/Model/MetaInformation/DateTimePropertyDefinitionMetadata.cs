/*
 * Compares two DateTime values part by part for date/time property conditions, and declares which
 * comparisons and ignore options a date/time property offers. DateTimeCompareOperator copies the
 * year, month, day, hour, minute and second of a checked value and of a pattern. It then answers
 * Equal and Less, and builds the other operators from those two, skipping any date part whose
 * ignore flag is set and every time part when time is ignored. DateTimePropertyDefinitionMetadata
 * registers the ignore options and the operations in its constructor.
 * DateTimePropertyDefinitionMixedComparisonMeta records a mirrored counterpart for each operation.
 * Parts finer than a second are never compared, so values that differ only in milliseconds count
 * as equal.
 */
using System;
using System.Collections.Concurrent;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Holds a snapshot of both values that is built once per comparison, and every operator method
    /// reads only these readonly fields, so repeated calls give the same answer.
    /// </summary>
    internal struct DateTimeCompareOperator
    {
        /// <summary>
        /// ignoreTime is passed separately from the option flags; DateTimePropertyValueProxy.Suited
        /// sets it to true when the pattern does not use time, so the time parts of the checked
        /// value are ignored in that case.
        /// </summary>
        public DateTimeCompareOperator(DateTime dateTime, DateTime patternDateTime, DateTimeComparisonOptions dateTimeOptions, bool ignoreTime)
        {
            _ignoreTime = ignoreTime;
            // HasFlag tests each bit on its own, so any mix of the three ignore options can be
            // active at once, and an options value of 0 ignores nothing.
            _ignoreYears = dateTimeOptions.HasFlag(DateTimeComparisonOptions.IgnoreYears);
            _ignoreMonths = dateTimeOptions.HasFlag(DateTimeComparisonOptions.IgnoreMonths);
            _ignoreDays = dateTimeOptions.HasFlag(DateTimeComparisonOptions.IgnoreDays);

            _year = dateTime.Year;
            _month = dateTime.Month;
            _day = dateTime.Day;
            _hour = dateTime.Hour;
            _min = dateTime.Minute;
            _sec = dateTime.Second;

            _patternYear = patternDateTime.Year;
            _patternMonth = patternDateTime.Month;
            _patternDay = patternDateTime.Day;
            _patternHour = patternDateTime.Hour;
            _patternMin = patternDateTime.Minute;
            _patternSec = patternDateTime.Second;
        }

        private readonly int _year;
        private readonly int _month;
        private readonly int _day;
        private readonly int _hour;
        private readonly int _min;
        private readonly int _sec;
        private readonly int _patternYear;
        private readonly int _patternMonth;
        private readonly int _patternDay;
        private readonly int _patternHour;
        private readonly int _patternMin;
        private readonly int _patternSec;
        private readonly bool _ignoreYears;
        private readonly bool _ignoreMonths;
        private readonly bool _ignoreDays;
        private readonly bool _ignoreTime;

        /// <summary>
        /// Date parts take part only when they are not ignored, and hour, minute and second take
        /// part only when time is not ignored; with all three date parts ignored and time ignored,
        /// any two values are equal.
        /// </summary>
        public bool Equal()
        {
            var dateTimeEqual = (_ignoreYears || _year == _patternYear) &&
                   (_ignoreMonths || _month == _patternMonth) &&
                   (_ignoreDays || _day == _patternDay);
            if (_ignoreTime)
            {
                return dateTimeEqual;
            }

            return dateTimeEqual && _hour == _patternHour && _min == _patternMin && _sec == _patternSec;
        }

        /// <summary>
        /// Greater is derived instead of compared directly, so it skips exactly the same parts as
        /// Less and Equal; each call recomputes both results from the snapshot.
        /// </summary>
        public bool Greater()
        {
            return !Less() && !Equal();
        }

        public bool NotEqual()
        {
            return !Equal();
        }

        public bool LessOrEqual()
        {
            return Less() || Equal();
        }

        /// <summary>
        /// Compares from year down to second, and the first part that is not ignored and differs
        /// decides, so later parts are never looked at. Example: value 2020-03-15, pattern
        /// 2021-01-01, IgnoreYears set and time ignored; the years are skipped and month 3 &gt; 1
        /// returns false. Equal is also false, so Greater is true.
        /// </summary>
        public bool Less()
        {
            if (!_ignoreYears)
            {
                if (_year < _patternYear)
                {
                    return true;
                }

                if (_year > _patternYear)
                {
                    return false;
                }
            }

            if (!_ignoreMonths)
            {
                if (_month < _patternMonth)
                {
                    return true;
                }

                if (_month > _patternMonth)
                {
                    return false;
                }
            }

            if (!_ignoreDays)
            {
                if (_day < _patternDay)
                {
                    return true;
                }

                if (_day > _patternDay)
                {
                    return false;
                }
            }

            // When time is ignored and all compared date parts match, the value is not less, which
            // leaves the decision to Equal in LessOrEqual.
            if (_ignoreTime)
            {
                return false;
            }

            if (_hour < _patternHour)
            {
                return true;
            }

            if (_hour > _patternHour)
            {
                return false;
            }

            if (_min < _patternMin)
            {
                return true;
            }

            if (_min > _patternMin)
            {
                return false;
            }

            if (_sec < _patternSec)
            {
                return true;
            }

            if (_sec > _patternSec)
            {
                return false;
            }

            // Reached only when every compared part is equal; returning false keeps Less and Equal
            // mutually exclusive, which Greater and GreaterOrEqual rely on.
            return false;
        }

        /// <summary>
        /// Needs no Equal check because Less is false exactly when the compared parts are equal or
        /// the value is later.
        /// </summary>
        public bool GreaterOrEqual()
        {
            return !Less();
        }
    }

    /// <summary>
    /// Дата/время.
    /// </summary>
    public class DateTimePropertyDefinitionMetadata : PropertyDefinitionMetadata
    {
        /// <summary>
        /// Создает метаданные времени/даты метаданные.
        /// </summary>
        public DateTimePropertyDefinitionMetadata()
            : base(StringResources.MetaInformationDataTime, 0)
        {
            // Options and operations are registered by Define before BindOperationsAndOptions is
            // called.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Registers the three ignore options and then the six ordered comparisons, each given the
        /// combined flag value of all three ignore options; the null-value and any-value checks
        /// that follow get 0.
        /// </summary>
        internal override sealed void Define()
        {
            //1. Options
            AddOption(new ComparisonOption((int)DateTimeComparisonOptions.IgnoreYears
                , StringResources.MetaInformationPropertyDefinitionIgnoreYears));

            AddOption(new ComparisonOption((int)DateTimeComparisonOptions.IgnoreMonths
                , StringResources.MetaInformationPropertyDefinitionIgnoreMonths));

            AddOption(new ComparisonOption((int)DateTimeComparisonOptions.IgnoreDays
                , StringResources.MetaInformationPropertyDefinitionIgnoreDays));

            //2. Operations
            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.Equal
                , StringResources.MetaInformationPropertyDefinitionEqual
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.NotEqual
                , StringResources.MetaInformationPropertyDefinitionNotEqual
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.Greater
                , StringResources.MetaInformationPropertyDefinitionGreater
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.LessOrEqual
                , StringResources.MetaInformationPropertyDefinitionLessOrEqual
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.Less
                , StringResources.MetaInformationPropertyDefinitionLess
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            AddOperation(new ComparisonOperation((int)DateTimeComparisonOperation.GreaterOrEqual
                , StringResources.MetaInformationPropertyDefinitionGreaterOrEqual
                , (int)(DateTimeComparisonOptions.IgnoreYears | DateTimeComparisonOptions.IgnoreMonths | DateTimeComparisonOptions.IgnoreDays)));

            // In DateTimePropertyValueProxy.Suited, a null pattern satisfies only AnyValue, and
            // NullValue yields false when a pattern is given.
            AddOperation(new ComparisonOperation((int)CommonComparisonOperation.NullValue
                , StringResources.MetaInformationPropertyDefinitionNullValue, 0));

            AddOperation(new ComparisonOperation((int)CommonComparisonOperation.AnyValue
                , StringResources.MetaInformationPropertyDefinitionAnyValue, 0));
        }

        /// <inheritdoc />
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.DateTime;

        /// <inheritdoc />
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType =>
            PropertyDefinitionMixedComparisonType.DateTime;

        /// <inheritdoc />
        public override Guid Id => Guid.Parse("BDB20E23-B5D7-4966-8110-6F4EFD8764BB");

        /// <inheritdoc />
        public override bool IsComparable => true;
    }

    /// <summary>
    /// Unit-метаданные для смешанного сравнения даты/времени.
    /// </summary>
    public class DateTimePropertyDefinitionMixedComparisonMeta : PropertyDefinitionMixedComparisonMeta
    {
        /// <summary>
        /// Equal and NotEqual map to themselves, Greater is paired with Less, and LessOrEqual with
        /// GreaterOrEqual; Less and GreaterOrEqual get their entries through the pair calls rather
        /// than through lines of their own.
        /// </summary>
        protected override void FillReverseOperationsMap()
        {
            AddReverseOperationsRecord(DateTimeComparisonOperation.Equal);
            AddReverseOperationsRecord(DateTimeComparisonOperation.NotEqual);
            AddReverseOperationsRecord(DateTimeComparisonOperation.Greater, DateTimeComparisonOperation.Less);
            AddReverseOperationsRecord(DateTimeComparisonOperation.LessOrEqual, DateTimeComparisonOperation.GreaterOrEqual);
        }

        /// <summary>
        /// Records the operation as its own counterpart with a single call on int values.
        /// </summary>
        private void AddReverseOperationsRecord(DateTimeComparisonOperation operation)
        {
            var commonOperation = (int)operation;
            AddReverseOperationsRecord(commonOperation, commonOperation);
        }

        /// <summary>
        /// Adds both directions, so a single call covers a whole pair.
        /// </summary>
        private void AddReverseOperationsRecord(DateTimeComparisonOperation operation, DateTimeComparisonOperation reverseOperation)
        {
            AddReverseOperationsRecord((int)operation, (int)reverseOperation);
            AddReverseOperationsRecord((int)reverseOperation, (int)operation);
        }
    }
}
