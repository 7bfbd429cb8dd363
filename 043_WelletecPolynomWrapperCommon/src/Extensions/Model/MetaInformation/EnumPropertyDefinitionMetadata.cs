/*
 * Describes the Enum property type. The metadata class registers the comparison operations that
 * are allowed on it, and the proxy wraps one EnumItem so it can be compared, checked for equality,
 * turned into bytes and matched against criteria. The instance CompareTo and Suited simply call
 * their static versions, so callers holding only IPropertyValueCommon references can use either.
 * Suited turns the integer operation code into EnumComparisonOperation and handles each case. The
 * containment checks work on the item's text Value, while equality and ordering are handed to
 * EnumValueTools.
 */
using Polynom.Values;
using Welletec.Polynom.Common;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.EnumValue;
using System;
using System.Linq;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Метамодель для типа свойства Перечисление.
    /// </summary>
    public class EnumPropertyDefinitionMetadata : EnumBasedPropertyDefinitionMetadata
    {
        /// <summary>
        /// Конструктор объекта <see cref="EnumPropertyDefinitionMetadata"/>.
        /// </summary>
        public EnumPropertyDefinitionMetadata() : base(StringResources.MetaInformationEnumerable, 0)
        {
            // Define runs first, so the operations are already added when BindOperationsAndOptions
            // is called.
            Define();
            BindOperationsAndOptions();
        }

        /// <summary>
        /// Перечисление <see cref="EnumComparisonOperation"/> операций, допустимых для типа свойства Перечисление.
        /// </summary>
        internal sealed override void Define()
        {
            // Each registered operation pairs an EnumComparisonOperation code with its display
            // string. None is not registered here, although Suited still accepts it.
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.Equal, StringResources.MetaInformationPropertyDefinitionEqual));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.NotEqual, StringResources.MetaInformationPropertyDefinitionNotEqual));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.Contains, StringResources.MetaInformationPropertyDefinitionContains));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.NotContains, StringResources.MetaInformationPropertyDefinitionNotContains));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.IsContained, StringResources.MetaInformationPropertyDefinitionIsContained));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.IsNotContained, StringResources.MetaInformationPropertyDefinitionIsNotContained));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.Iso13399, StringResources.MetaInformationPropertyDefinitionIso13399));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.NullValue, StringResources.MetaInformationPropertyDefinitionNullValue));
            AddOperation(new ComparisonOperation((int)EnumComparisonOperation.AnyValue, StringResources.MetaInformationPropertyDefinitionAnyValue));
        }

        /// <summary>
        /// Тип метадаты метасвойства.
        /// </summary>
        public override PropertyDefinitionType PropertyDefinitionType => PropertyDefinitionType.Enum;

        /// <summary>
        /// Тип сопоставления с разными типами свойств.
        /// </summary>
        public override PropertyDefinitionMixedComparisonType PropertyDefinitionMixedComparisonType => PropertyDefinitionMixedComparisonType.TextBased;

        /// <summary>
        /// ИД типа свойства.
        /// </summary>
        public override Guid Id => Guid.Empty;

        /// <summary>
        /// Возвращает или задает флаг, является ли тип свойства сравнимым.
        /// </summary>
        public override bool IsComparable => true;
    }

    /// <summary>
    /// Объект прокси, содержащий значение Перечисления-свойства.
    /// </summary>
    public class EnumPropertyValueProxy : PropertyValueProxy, IEnumValue
    {
        /// <summary>
        /// Значение свойства.
        /// </summary>
        public EnumItem Item { get; }

        /// <summary>
        /// Конструктор объекта <see cref="EnumPropertyValueProxy"/>.
        /// </summary>
        public EnumPropertyValueProxy(ICommonModelRegistry commonModelRegistry) : this(null, commonModelRegistry)
        {
        }

        /// <summary>
        /// Конструктор объекта <see cref="EnumPropertyValueProxy"/>.
        /// </summary>
        public EnumPropertyValueProxy(EnumItem? value, ICommonModelRegistry commonModelRegistry, ValueHash? hash = null) : base(PropertyDefinitionType.Enum, commonModelRegistry, hash)
        {
            // A null item marks the proxy as null and leaves Item null. The constructor that takes
            // only the registry always goes down this path.
            if (value == null)
            {
                IsNull = true;
                return;
            }
            Item = value;
        }

        /// <inheritdoc />
        public override string AsString()
        {
            // A null proxy yields an empty string, not null, so callers can concatenate the result
            // without a check.
            return Item == null ? string.Empty : Item.Value;
        }

        /// <summary>
        /// Сравнение значения с другим значением.
        /// </summary>
        /// <param name="propValue">Значение=источник.</param>
        /// <param name="otherValue">Значение=приемник.</param>
        public static int CompareTo(IPropertyValueCommon propValue, IPropertyValueCommon otherValue)
        {
            // A null otherValue casts to a null b and gives 1, so a present value sorts after a
            // missing one. A non-null value that is not IEnumValue throws InvalidCastException
            // here.
            var b = (IEnumValue)otherValue;
            if (b == null)
            {
                return 1;
            }
            return EnumValueTools.Compare((IEnumValue)propValue, b);
        }

        /// <inheritdoc />
        public override int CompareTo(IPropertyValueCommon otherValue)
        {
            return CompareTo(this, otherValue);
        }

        /// <inheritdoc />
        public override bool Equal(IPropertyValueCommon? otherValue)
        {
            // Hashes must match before the items are compared. Values with different hashes are
            // never equal, and a value that is not IEnumValue is never equal either.
            if (Hash == otherValue.Hash)
            {
                if (otherValue is IEnumValue b)
                {
                    return EnumValueTools.Equal(this, b);
                }
            }
            return false;
        }

        /// <inheritdoc />
        public override byte[] ToBytes() => EnumValueTools.GetBytes(this);

        /// <summary>
        /// Проверка совпадения значения с критерием.
        /// </summary>
        /// <param name="propValue">Значение.</param>
        /// <param name="operation">Операция сравнения.</param>
        /// <param name="options">Опции сравнения.</param>
        /// <param name="pattern">Критерий.</param>
        public static bool Suited(IPropertyValueCommon propValue, int operation, int options, IPropertyValueCommon pattern)
        {
            // The integer code is cast without a range check, so unknown codes reach default and
            // throw ArgumentOutOfRangeException. None and NullValue always give false, and
            // AnyValue always gives true whatever the pattern is.
            EnumComparisonOperation op = (EnumComparisonOperation)operation;
            switch (op)
            {
                case EnumComparisonOperation.None:
                    return false;
                case EnumComparisonOperation.Equal:
                    return EnumValueTools.Equal((IEnumValue)propValue, (IEnumValue)pattern);
                case EnumComparisonOperation.NotEqual:
                    return !EnumValueTools.Equal((IEnumValue)propValue, (IEnumValue)pattern);
                case EnumComparisonOperation.Contains:
                    {
                        // The null checks decide the edge cases before any text is compared. A
                        // pattern without text matches every value, including a null one. A value
                        // without text never contains a non-null pattern.
                        string? value1 = ((IEnumValue?)propValue)?.Item?.Value;
                        string? value2 = ((IEnumValue?)pattern)?.Item?.Value;
                        if (value2 == null)
                        {
                            return true;
                        }
                        if (value1 == null)
                        {
                            return false;
                        }
                        // string.Contains compares ordinally and is case-sensitive. For example,
                        // "Drill" contains "rill", but "DRILL" does not.
                        return ((IEnumValue)propValue).Item.Value.Contains(((IEnumValue)pattern)?.Item?.Value);
                    }
                case EnumComparisonOperation.NotContains:
                    // This negates every branch of Contains, including its null cases. A pattern
                    // with no text makes Contains true, so NotContains is false.
                    return !Suited(propValue, (int)EnumComparisonOperation.Contains, options, pattern);
                case EnumComparisonOperation.IsContained:
                    // The operands are swapped, so the pattern's text must contain the value's
                    // text. A value of "B" with a pattern of "ABC" gives true.
                    return Suited(pattern, (int)EnumComparisonOperation.Contains, options, propValue);
                case EnumComparisonOperation.IsNotContained:
                    // This negates IsContained, which already swaps the operands, so the result is
                    // the negation of the pattern's text containing the value's text.
                    return !Suited(propValue, (int)EnumComparisonOperation.IsContained, options, pattern);
                case EnumComparisonOperation.Iso13399:
                    try
                    {
                        // Any exception, including one from a null proxy or a null item, is caught
                        // below and counts as no match.
                        if (ComparisonOperationIso13399.ISO13399(((IEnumValue)propValue).Item.Value, ((IEnumValue)pattern).Item.Value))
                        {
                            return true;
                        }
                        return false;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                case EnumComparisonOperation.NullValue:
                    return false;
                case EnumComparisonOperation.AnyValue:
                    return true;
                default:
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
