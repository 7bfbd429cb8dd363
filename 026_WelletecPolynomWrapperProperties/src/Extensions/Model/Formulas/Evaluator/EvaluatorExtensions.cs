using Welletec.Polynom.Calc;
using Welletec.Polynom.Common.Values;
using Welletec.Polynom.Common.Values.Double;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.EnumWithDescription;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.BooleanProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.DateTimeProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.DoubleProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.NumericProperties.IntegerProperties;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Enum;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.SimpleRow.Set;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Bool;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Double;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.Int;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.RowProperties.WithDescription.String;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model.BaseProperties.TextBasedProperties;
using System.Text;

#nullable enable
namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Formulas.Evaluator;

internal static class EvaluatorExtensions
{
    /// <summary>
    /// Проверка, что количество переданных параметров функции <see cref="FunctionArgs"/> (<see cref="FunctionArgs.Parameters"/>) совпадает с ожидаемым.
    /// Если количество параметров не совпадает, то выкидывается исключение <exception cref="EvaluatorException"/></exception>.
    /// </summary>
    public static void CheckFunctionParametersCount(string name, FunctionArgs args, int expectedCount, IPropertiesModelRegistry registry)
    {
        // Only the array length is checked; the types of the parameter expressions are not
        // inspected here.
        var count = args.Parameters.Length;
        // An exact match is required, so passing fewer or more arguments gives the same message,
        // which includes the name, the actual count and the expected count.
        if (count != expectedCount)
        {
            throw new EvaluatorException(string.Format(
                StringResources.FormulaIncorrectNumberOfFunctionArgumentsExpected, name, count, expectedCount));
        }
    }

    /// <summary>
    /// Проверка, что количество переданных параметров функции <see cref="FunctionArgs"/> (<see cref="FunctionArgs.Parameters"/>) находится в пределах [<paramref name="expectedMinCount"/>, <paramref name="expectedMaxCount"/>].
    /// Если не находится, то выкидывается исключение <exception cref="EvaluatorException"/></exception>.
    /// </summary>
    public static void CheckFunctionParametersCount(string name, FunctionArgs args, int expectedMinCount, int expectedMaxCount, IPropertiesModelRegistry registry)
    {
        // Counts are inclusive at both ends: with min 1 and max 3, counts of 1, 2 and 3 pass.
        var count = args.Parameters.Length;
        // The lower bound is tested first, so a count that is too low always gets the
        // minimum-count message. With min 1 and max 3, zero arguments fail here.
        if (count < expectedMinCount)
        {
            throw new EvaluatorException(string.Format(
                StringResources.FormulaIncorrectNumberOfFunctionArgumentsExpectedMin, name, count, expectedMinCount));
        }
        // Reached only when the count is at least the minimum. With min 1 and max 3, four
        // arguments fail here with the maximum-count message.
        if (count > expectedMaxCount)
        {
            throw new EvaluatorException(string.Format(
                StringResources.FormulaIncorrectNumberOfFunctionArgumentsExpectedMax, name, count, expectedMaxCount));
        }
    }

    /// <summary>
    /// The same checks called on the arguments: <c>args.CheckFunctionParametersCount(name, 2, registry)</c>.
    /// </summary>
    public static void CheckFunctionParametersCount(this FunctionArgs args, string name, int expectedCount, IPropertiesModelRegistry registry)
        => CheckFunctionParametersCount(name, args, expectedCount, registry);

    /// <summary>
    /// Extension form of the range check; it only reorders the arguments and forwards them to the
    /// static overload.
    /// </summary>
    public static void CheckFunctionParametersCount(this FunctionArgs args, string name, int expectedMinCount, int expectedMaxCount, IPropertiesModelRegistry registry)
        => CheckFunctionParametersCount(name, args, expectedMinCount, expectedMaxCount, registry);

    /// <summary>
    /// Получить единицу измерения по его коду и код единицы, при отсутствии единицы измерения .
    /// </summary>
    /// <param name="unitCodeExpression">Функция единицы измерения или null, если значение не задано.</param>
    /// <param name="defaultValueExpression">Задает код единицы, если поиск не выполнен.</param>
    public static Tuple<IMeasureUnit?, string> GetMeasureUnit(IPropertiesModelRegistry registry, Expression unitCodeExpression, Expression defaultValueExpression)
    {
        // Both expressions are evaluated eagerly. A result that is not a string becomes null
        // through the as cast instead of throwing.
        var valueStr = unitCodeExpression.Evaluate() as string;
        // The default code is evaluated even when the unit is later found, so both expressions
        // must be evaluable on every call.
        var defaultValueStr = defaultValueExpression.Evaluate() as string;
        // Item1 is the lookup result for the evaluated code and Item2 is the default code. The
        // caller decides which one to use when the lookup finds nothing.
        return new Tuple<IMeasureUnit?, string>(registry.MeasurementsModelRegistry.GetMeasureUnitByCode(valueStr), defaultValueStr);
    }

    /// <summary>
    /// Преобразование значения <see cref="IPropertyValueCommon"/> в примитивный вид.
    /// </summary>
    public static object? ToPrimitiveValue(this IPropertyValueCommon? propertyValue, IPropertiesModelRegistry registry) =>
        propertyValue switch
        {
            null => null,
            IStringPropertyValue stringValue => stringValue.Value,
            IIntegerPropertyValue intValue => intValue.Value,
            IDoublePropertyValue doubleValue => doubleValue.Value,
            IBooleanPropertyValue boolValue => boolValue.Value,
            IEnumPropertyValue enumValue => enumValue.Item?.Value,
            IEnumBoolPropertyValue enumValue => enumValue.Item.Value,
            IEnumIntPropertyValue enumValue => enumValue.Item.Value,
            IEnumDoublePropertyValue enumValue => enumValue.Item.Value,
            IEnumStringPropertyValue enumValue => enumValue.Item.Value,
            IRtfPropertyValue rtfValue => rtfValue.RtfValue,
            IDateTimePropertyValue dateTimeValue => (dateTimeValue.Value, dateTimeValue.UseTime),
            ISetPropertyValue setValue => string.Join(", ", setValue.Values),
            //Для proxy значений
            StringPropertyValueProxy stringValue => stringValue.Value,
            IntegerPropertyValueProxy intValue => intValue.Value,
            DoublePropertyValueProxy doubleValue => doubleValue.Value,
            BooleanPropertyValueProxy boolValue => boolValue.Value,
            EnumPropertyValueProxy enumValue => enumValue.Item?.Value,
            EnumPropertyValueBoolProxy enumValue => enumValue.Item.Value,
            EnumPropertyValueIntProxy enumValue => enumValue.Item.Value,
            EnumPropertyValueDoubleProxy enumValue => enumValue.Item.Value,
            EnumPropertyValueStringProxy enumValue => enumValue.Item.Value,
            RtfPropertyValueProxy rtfValue => rtfValue.Value,
            DateTimePropertyValueProxy dateTimeValue => (dateTimeValue.Value, dateTimeValue.UseTime),
            SetPropertyValueProxy setValue => string.Join(", ", setValue.SetItems),
            _ => throw new EvaluatorException(string.Format(StringResources.FormulaUnsupportedValueTypeException,
                    propertyValue.GetType().Name))
        };

    /// <summary>
    /// Преобразовать объект в число.
    /// </summary>
    public static double ToDouble(this object? value, IPropertiesModelRegistry registry, IFormatProvider? formatProvider = null)
    {
        // A missing value becomes NaN rather than zero. It then spreads through later arithmetic
        // instead of silently counting as 0.
        if (value == null)
        {
            return double.NaN;
        }
        // Parsing of strings follows the current culture unless a provider is given. "1,5" parses
        // as 1.5 under a comma-decimal culture but not under the invariant one.
        var provider = formatProvider ?? System.Globalization.CultureInfo.CurrentCulture;
        switch (value)
        {
            case string v:
                // double.Parse throws its own FormatException for text that is not a number; that
                // exception is not wrapped in EvaluatorException.
                return double.Parse(v, provider);
            case double v:
                return v;
            case float v:
                return v;
            case int v:
                return v;
            case decimal v:
                return (double)v;
            case bool v:
                // Booleans map to 1 and 0, so a formula can sum flags.
                return v ? 1 : 0;
            // Only the Value of a DoubleFormulaValue is returned; range and tolerance bounds are
            // dropped.
            case DoubleFormulaValue v:
                return v.Value;
            default:
                {
                    throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeDoubleException,
                        value.GetType().Name));
                }
        }
    }

    /// <summary>
    /// Преобразовать объект в строку.
    /// </summary>
    /// <param name="value">Значение.</param>
    /// <param name="registry">Объект, через который можно получить реестр моделей.</param>
    /// <param name="formatProvider">Задает <see cref="IFormatProvider"/>. Если передано <c>null</c>, то используется формат по умолчанию.</param>
    /// <returns>Новое строковое значение.</returns>
    /// <exception cref="EvaluatorException">Возникает в случае неизвестного имени справочника.</exception>
    public static string? ToStr(this object? value, IPropertiesModelRegistry registry, IFormatProvider? formatProvider = null)
    {
        var provider = formatProvider ?? System.Globalization.CultureInfo.CurrentCulture;
        switch (value)
        {
            case null:
                return null;

            case string v:
                return v;

            case float v:
                return v.ToString(provider);

            case double v:
                return v.ToString(provider);

            case int v:
                // int is formatted without the provider, so the result does not depend on it.
                return v.ToString();

            case decimal v:
                return v.ToString(provider);

            case bool v:
                // Lower-cased so the output is "true" or "false", the exact spellings that ToBool
                // matches first.
                return v.ToString().ToLower();

            case DateTime v:
                return v.ToString(provider);

            // This pair is the form ToPrimitiveValue produces for date-time properties. Item2 says
            // whether the time part is meaningful.
            case ValueTuple<DateTime, bool> v:
                if (!v.Item2)
                    return v.Item1.ToString("dd.MM.yyyy", provider);
                return v.Item1.ToString(provider);

            case DoubleFormulaValue v:
                // The text form depends on the value kind. With the invariant culture, Range 1.5
                // to 2.5 gives "1.5..2.5", Tolerance 10 with -0.1 and 0.2 gives "10:-0.1..0.2",
                // and NumberInRange 5 in 1 to 10 gives "5:1..10".
                switch (v.PropValueDoubleFormat)
                {
                    case DoubleValueKind.Simple:
                        return v.Value.ToString(provider);
                    case DoubleValueKind.Range:
                        return v.MinValue.ToString(provider) + ".." + v.MaxValue.ToString(provider);
                    case DoubleValueKind.Tolerance:
                        return v.Value.ToString(provider) + ":" + v.LowerTolerance.ToString(provider) + ".." + v.UpperTolerance.ToString(provider);
                    case DoubleValueKind.NumberInRange:
                        return v.Value.ToString(provider) + ":" + v.MinValue.ToString(provider) + ".." + v.MaxValue.ToString(provider);
                    default:
                        // Any kind not listed falls back to the plain Value, the same as Simple.
                        return v.Value.ToString(provider);
                }

            default:
                throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeStringException,
                    value.GetType().Name));
        }
    }

    /// <summary>
    /// Преобразовать объект в строку c инвариантной культурой.
    /// </summary>
    public static string? ToStrInvariant(this object? value, IPropertiesModelRegistry registry)
    {
        // Mirrors ToStr but fixes the invariant culture, so a double 1.5 always becomes "1.5". It
        // has no DoubleFormulaValue case, so such a value reaches the default branch and throws.
        switch (value)
        {
            case null:
                return null;

            case string v:
                return v;

            case float v:
                return v.ToString(System.Globalization.CultureInfo.InvariantCulture);

            case double v:
                return v.ToString(System.Globalization.CultureInfo.InvariantCulture);

            case int v:
                return v.ToString();

            case decimal v:
                return v.ToString(System.Globalization.CultureInfo.InvariantCulture);

            case bool v:
                return v.ToString().ToLower();

            case DateTime v:
                return v.ToString(System.Globalization.CultureInfo.InvariantCulture);

            case ValueTuple<DateTime, bool> v:
                if (!v.Item2)
                    return v.Item1.ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                return v.Item1.ToString(System.Globalization.CultureInfo.InvariantCulture);

            default:
                throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeStringException,
                    value.GetType().Name));
        }
    }

    /// <summary>
    /// Преобразовать объект в целое число.
    /// </summary>
    public static int ToInt(this object? value, IPropertiesModelRegistry registry)
    {
        if (value == null)
        {
            return 0;
        }
        switch (value)
        {
            case string v:
                // Parsing uses the invariant culture and NumberStyles.Any, so group separators are
                // accepted and "1,000" parses as 1000.
                if (int.TryParse(v, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var intValue))
                {
                    return intValue;
                }
                throw new EvaluatorException(string.Format(StringResources.FormulaUnableConvertValueToIntException, value));
            case float v:
                // The casts from floating-point types and decimal truncate toward zero, so 3.9
                // becomes 3 and -3.9 becomes -3.
                return (int)v;
            case double v:
                return (int)v;
            case int v:
                return v;
            case decimal v:
                return (int)v;
            case bool v:
                return v ? 1 : 0;
            case DoubleFormulaValue v:
                // A Range value has no single number, so its lower bound is used: a range of 2.5
                // to 7 gives 2.
                if (v.PropValueDoubleFormat == DoubleValueKind.Range)
                    return (int)v.MinValue;
                return (int)v.Value;
            default:
                {
                    throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeIntException,
                        value.GetType().Name));
                }
        }
    }

    /// <summary>
    /// Преобразовать объект в значение типа "Да/нет".
    /// </summary>
    public static bool ToBool(this object? value, IPropertiesModelRegistry registry)
    {
        if (value == null)
        {
            return false;
        }
        switch (value)
        {
            // The exact lower-case spellings written by ToStr are matched first. Any other text
            // goes to bool.Parse, which also accepts "True" but throws FormatException for text
            // such as "yes".
            case string v:
                return v switch
                {
                    "true" => true,
                    "false" => false,
                    _ => bool.Parse(v),
                };
            case bool v:
                return v;
            case int v:
                // For numeric types, any non-zero value counts as true, including negatives and
                // fractions such as 0.1.
                return v != 0;
            case float v:
                return v != 0;
            case double v:
                return v != 0;
            case decimal v:
                // default for decimal is zero, so this is the same non-zero test as for the other
                // numbers.
                return v != default;
            default:
                throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeBoolException,
                    value.GetType().Name));
        }
    }

    /// <summary>
    /// Преобразовать объект в значение типа <see cref="DateTime"/>.
    /// </summary>
    public static DateTime ToDateTime(this object? value, IPropertiesModelRegistry registry)
    {
        // Null has no date meaning here, so it is rejected instead of being given a default.
        if (value == null)
        {
            throw new EvaluatorException(StringResources.FormulaUnableGetValueExpectedDateTime);
        }
        switch (value)
        {
            case DateTime dateTime:
                return dateTime;
            case string v:
                // An empty string yields default(DateTime), which is DateTime.MinValue, not an
                // error.
                if (string.IsNullOrEmpty(v))
                {
                    return default;
                }
                // This TryParse overload uses the current culture, so "03.05.2024" can read as 3
                // May or 5 March depending on the machine.
                if (DateTime.TryParse(v, out var dateTimeValue))
                {
                    return dateTimeValue;
                }
                throw new EvaluatorException(string.Format(StringResources.FormulaUnableConvertValueToDateTime,
                    value));
            case ValueTuple<DateTime, bool> v:
                // Only the date-time part of the pair is returned; the flag that says whether the
                // time part is meaningful is dropped.
                return v.Item1;
            default:
                throw new EvaluatorException(string.Format(StringResources.FormulaInvalidArgumentTypeDateTimeException,
                    value.GetType().Name));
        }
    }

    /// <summary>
    /// Перебор всех элементов.
    /// </summary>
    public static IEnumerable<T> Traverse<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector)
    {
        // The stack is filled in enumeration order, so the last top-level item is popped first.
        // For items A and B, B is yielded first.
        var stack = new Stack<T>(items);
        while (stack.Any())
        {
            var next = stack.Pop();
            // Each node is yielded before its children are fetched, giving a depth-first pre-order
            // walk. Children are produced lazily as the caller enumerates.
            yield return next;
            foreach (var child in childSelector(next))
            {
                // Children are pushed in order, so the last child is visited first. For children
                // C1 and C2 of B, the order is B, C2, C1.
                stack.Push(child);
            }
        }
    }

    /// <summary>
    /// Преобразоать <see cref="IEnumerable"/> в строку, через запятую (каждый элемент в виде инвариантной строки <see cref="ToStrInvariant"/>).
    /// </summary>
    public static string ToStringJoin(this System.Collections.IEnumerable enumerable, IPropertiesModelRegistry registry)
    {
        // OfType<object> drops null elements, so nulls leave no empty slot between commas.
        var array = enumerable.OfType<object>().ToArray();
        if (array.Length == 0)
        {
            // An empty input gives an empty string rather than null.
            return string.Empty;
        }

        var sb = new StringBuilder();
        // The first element is written without a leading comma, and each later element gets one
        // before it. For 1, 2.5 and true the result is "1,2.5,true" with no spaces, unlike the ",
        // " separator used for sets in ToPrimitiveValue.
        var value = array[0].ToStrInvariant(registry);
        if (value is not null)
        {
            sb.Append(value);
        }
        for (int i = 1; i < array.Length; ++i)
        {
            sb.Append(',');
            if (array[i] is not null)
            {
                // Each element goes through ToStrInvariant, so an element of a type it does not
                // handle throws EvaluatorException and ends the join.
                value = array[i].ToStrInvariant(registry);
                if (value is not null)
                {
                    sb.Append(value);
                }
            }
        }
        return sb.ToString();
    }
}
