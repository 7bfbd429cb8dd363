/*
 * Holds a floating-point measured quantity with upper and lower deviations, a measurement-unit id,
 * a rounding precision and two display flags, and converts it between a versioned binary layout, a
 * JSON DTO and display text. FromByteArray and ToByteArray must read and write fields in the same
 * order; the writer always emits version 3, while the reader also accepts older versions that lack
 * the trailing unit-display flag. ToString looks the unit up in UnitsDirectory, converts the value
 * and deviations through it, rounds them by Precision and appends the deviations and the unit
 * designation. Comparisons against a double or another MeasurandValue go through two private
 * Compare overloads.
 */
using System;
using System.ComponentModel;
using System.IO;
using static System.Text.Encoding;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.Measurements;

namespace Welletec.ComplexValues;

/// <summary>
/// Физическая величина
/// </summary>
[DisplayName(typeof(Resources), nameof(Resources.MeasurandValue), " Физическая величина")]
public sealed class MeasurandValue : ComplexValue, IEquatable<MeasurandValue>, ICloneable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.measurandvalue
    /// </summary>
    public MeasurandValue()
    {
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.measurandvalue с использованием переданного экземпляра класса welletec.complexvalues.datamodels.measurandvaluedto
    /// </summary>
    /// <param name="data">Данные</param>
    public MeasurandValue(MeasurandValueDto data)
    {
        this._Value = data.Value;
        this._UpperDeviation = data.UpperDeviation;
        this._LowerDeviation = data.LowerDeviation;
        this._ShowDeviations = data.ShowDeviations;
        this._ShowMeasurementUnit = data.ShowMeasurementUnit;
        // A null unit id in the DTO becomes an empty string, the same as the MeasurementUnitId
        // setter does.
        this._MeasurementUnitId = data.MeasurementUnitId ?? string.Empty;
        this._Precision = data.Precision;
    }

    private double _Value;
    private double _UpperDeviation;
    private double _LowerDeviation;
    /// <summary>
    /// These defaults (deviations shown, unit hidden, precision -1 meaning no rounding) are the
    /// same ones Clear restores, so the two places must change together.
    /// </summary>
    private bool _ShowDeviations = true;
    private bool _ShowMeasurementUnit;
    private string _MeasurementUnitId = string.Empty;
    private int _Precision = -1;

    /// <summary>
    /// Величина
    /// </summary>
    public double Value
    {
        get { return this._Value; }
        set { this._Value = value; }
    }

    /// <summary>
    /// Верхнее отклонение
    /// </summary>
    public double UpperDeviation
    {
        get { return this._UpperDeviation; }
        set { this._UpperDeviation = value; }
    }

    /// <summary>
    /// Нижнее отклонение
    /// </summary>
    public double LowerDeviation
    {
        get { return this._LowerDeviation; }
        set { this._LowerDeviation = value; }
    }

    /// <summary>
    /// Идентификатор единицы измерения
    /// </summary>
    public string MeasurementUnitId
    {
        get { return this._MeasurementUnitId; }
        // Null is stored as empty, so code reading this id never sees null.
        set { this._MeasurementUnitId = value ?? string.Empty; }
    }

    /// <summary>
    /// Округление
    /// </summary>
    /// <remarks>
    /// -1 - не округлять,
    /// 0 - до целого,
    /// положительное число - до соответствующего количества знаков после запятой
    /// </remarks>
    public int Precision
    {
        get { return this._Precision; }
        // Any value below -1 is stored as -1; for example, setting -5 gives -1, which ToString
        // treats as no rounding.
        set { this._Precision = value >= -1 ? value : -1; }
    }

    /// <summary>
    /// Отображать отклонения
    /// </summary>
    public bool ShowDeviations
    {
        get { return this._ShowDeviations; }
        set { this._ShowDeviations = value; }
    }

    /// <summary>
    /// Отображать единицы измерения
    /// </summary>
    public bool ShowMeasurementUnit
    {
        get { return this._ShowMeasurementUnit; }
        set { this._ShowMeasurementUnit = value; }
    }

    /// <summary>
    /// Создание значения с помощью массива байтов
    /// </summary>
    /// <param name="data">Массив байтов</param>
    /// <returns>Значение</returns>
    public static MeasurandValue FromByteArray(byte[] data)
    {
        var result = new MeasurandValue();
        using (var memStream = new MemoryStream(data))
        {
            using (var binaryReader = new BinaryReader(memStream, UTF8))
            {
                try
                {
                    // The leading byte is the layout version; any byte up to 3 is accepted,
                    // including 0 and 1, and all of them are read with the same field sequence up
                    // to Precision.
                    var version = binaryReader.ReadByte();
                    if (version > 3)
                        throw new UnsupportedVersionException();
                    result._Value = binaryReader.ReadDouble();
                    result._UpperDeviation = binaryReader.ReadDouble();
                    result._LowerDeviation = binaryReader.ReadDouble();
                    result._ShowDeviations = binaryReader.ReadBoolean();
                    result._MeasurementUnitId = binaryReader.ReadString();
                    result._Precision = binaryReader.ReadInt32();
                    // Only version 3 carries the ShowMeasurementUnit flag after Precision; older
                    // data leaves unit display off.
                    if (version >= 3)
                        result._ShowMeasurementUnit = binaryReader.ReadBoolean();
                    else
                        result._ShowMeasurementUnit = false;
                }
                catch (Exception exception)
                {
                    // Every read failure, including a truncated array and the version check above,
                    // is rethrown as UnsupportedFormatException with the original as the inner
                    // exception.
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, exception);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Создание значения с помощью JSON-строки
    /// </summary>
    /// <param name="data">Данные значения</param>
    /// <returns>Значение</returns>
    /// <exception cref="UnsupportedFormatException">Неподдерживаемый формат</exception>
    public static MeasurandValue FromJson(string data)
    {
        var dto = JsonSerializer.Deserialize<MeasurandValueDto>(data);
        // The JSON literal null deserializes to a null DTO, which is reported as an unsupported
        // format rather than returned as an empty value.
        if (dto is null)
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
        return new MeasurandValue(dto);
    }

    /// <summary>
    /// Сброс значения в состояние по умолчанию
    /// </summary>
    public override void Clear()
    {
        this._Value = 0d;
        this._UpperDeviation = 0d;
        this._LowerDeviation = 0d;
        this._ShowDeviations = true;
        this._ShowMeasurementUnit = false;
        this._MeasurementUnitId = string.Empty;
        this._Precision = -1;
    }

    /// <summary>
    /// Создание копии
    /// </summary>
    /// <returns>Копия</returns>
    public MeasurandValue Clone()
    {
        // The unit id string is shared between the copies; strings are immutable, so the copy is
        // still independent.
        return new MeasurandValue()
        {
            _Value = this._Value,
            _UpperDeviation = this._UpperDeviation,
            _LowerDeviation = this._LowerDeviation,
            _ShowDeviations = this._ShowDeviations,
            _ShowMeasurementUnit = this._ShowMeasurementUnit,
            _MeasurementUnitId = this._MeasurementUnitId,
            _Precision = this._Precision
        };
    }

    object ICloneable.Clone()
    {
        return this.Clone();
    }

    /// <summary>
    /// Сравнение значения с переданным объектом
    /// </summary>
    /// <param name="value">Сравниваемый объект</param>
    /// <param name="method">Метод сравнения</param>
    /// <returns>Результат сравнения</returns>
    public override bool Compare(object? value, ComparisonMethod method)
    {
        if (value == null)
            return false;
        // Only a boxed double takes the numeric path; a boxed int is not a double here and, not
        // being a MeasurandValue either, yields false.
        if (value is double)
        {
            var num = (double)value;
            return this.Compare(num, method);
        }
        var m = value as MeasurandValue;
        // m is typed MeasurandValue, so this call binds to the private overload that compares all
        // fields, not back to this method.
        return m != null && this.Compare(m, method);
    }

    /// <summary>
    /// Преобразование значения в массив байтов
    /// </summary>
    /// <returns>Массив байтов</returns>
    public override byte[] ToByteArray()
    {
        using (var memStream = new MemoryStream())
        {
            using (var binaryWriter = new BinaryWriter(memStream, UTF8))
            {
                // Layout version 3 is: version byte, three doubles, a bool, the length-prefixed
                // UTF-8 unit id, the int precision and a bool. With an empty unit id that is 1 +
                // 24 + 1 + 1 + 4 + 1 = 32 bytes. The field order must match FromByteArray.
                binaryWriter.Write((byte)3);
                binaryWriter.Write(this._Value);
                binaryWriter.Write(this._UpperDeviation);
                binaryWriter.Write(this._LowerDeviation);
                binaryWriter.Write(this._ShowDeviations);
                binaryWriter.Write(this._MeasurementUnitId);
                binaryWriter.Write(this._Precision);
                binaryWriter.Write(this._ShowMeasurementUnit);
                binaryWriter.Flush();
                return memStream.ToArray();
            }
        }
    }

    /// <summary>
    /// Преобразование значения в строку
    /// </summary>
    /// <returns>Строка</returns>
    public override string ToString()
        => this.ToString(string.Empty, Globals.DefaultToStringCulture);

    /// <summary>
    /// Преобразование значения в строку по формату и с учетом локализации
    /// </summary>
    /// <param name="format">Формат</param>
    /// <param name="formatProvider">Учет локализации</param>
    /// <returns>Строка</returns>
    public override string ToString(string format, IFormatProvider formatProvider)
    {
        var newFormat = EnsureFormat(format);
        if (formatProvider == null)
            formatProvider = Globals.DefaultToStringCulture;
        var result = new System.Text.StringBuilder();
        var value = this._Value;
        var open = string.Empty;
        var close = string.Empty;
        var unit = Welletec.Measurements.UnitsDirectory.Instance.FindUnit(this._MeasurementUnitId);
        // Brackets around the value and deviations are used only when non-zero deviations are
        // shown, the unit designation is shown, the unit was found and its nature id differs from
        // the one given here. The designation then follows the closing bracket.
        if (this._ShowDeviations &&
            (!this._UpperDeviation.AlmostEquals(0d) ||
             !this._LowerDeviation.AlmostEquals(0d)))
            if (this._ShowMeasurementUnit && unit is not null &&
                    string.Compare(unit.Nature.Id, "V9838B815F57644818A63FC39DB304252", StringComparison.OrdinalIgnoreCase) != 0)
            {
                open = "(";
                close = ")";
            }
        // The stored value is converted through the unit before rounding, so Precision applies to
        // the displayed figure, not to the stored one.
        if (unit != null)
            value = unit.Convert(value, true);
        // Math.Round accepts at most 15 fractional digits, hence the Math.Min. Precision 2 turns
        // 10.256 into 10.26, Precision 20 rounds to 15 digits, and -1 leaves the value as it is.
        if (this._Precision == 0)
            value = Math.Round(value);
        else if (this._Precision > 0)
            value = Math.Round(value, Math.Min(this._Precision, 15));
        result.Append(open);
        result.Append(value.ToString(formatProvider));
        // Deviations are appended whenever ShowDeviations is set, even if both are zero; the
        // formatter decides what text, if any, that yields.
        if (this._ShowDeviations)
        {
            var upperDeviation = this._UpperDeviation;
            var lowerDeviation = this._LowerDeviation;
            // Deviations get the same unit conversion and rounding as the value, so all numbers in
            // the text are on the same scale.
            if (unit != null)
            {
                upperDeviation = unit.Convert(upperDeviation, true);
                lowerDeviation = unit.Convert(lowerDeviation, true);
            }
            if (this._Precision == 0)
            {
                upperDeviation = Math.Round(upperDeviation);
                lowerDeviation = Math.Round(lowerDeviation);
            }
            else if (this._Precision > 0)
            {
                upperDeviation = Math.Round(upperDeviation, Math.Min(this._Precision, 15));
                lowerDeviation = Math.Round(lowerDeviation, Math.Min(this._Precision, 15));
            }
            var devs = newFormat == ComplexValueStringFormat.Tagged
                ? DeviationsFormatter.FormatTagged(upperDeviation,
                    lowerDeviation, formatProvider)
                : DeviationsFormatter.FormatSimple(upperDeviation,
                    lowerDeviation, formatProvider);
            // In the SimpleWithBrackets format the deviations get their own parentheses, but only
            // when the formatter returned text.
            if (!string.IsNullOrEmpty(devs) && newFormat == ComplexValueStringFormat.SimpleWithBrackets)
                devs = "(" + devs + ")";
            result.Append(devs);
        }
        result.Append(close);
        // The designation is separated from the number by a no-break space and is skipped when the
        // unit is not found or has no designation.
        if (this._ShowMeasurementUnit)
            if (!string.IsNullOrEmpty(unit?.Designation))
            {
                result.Append('\u00A0');
                result.Append(unit.Designation);
            }
        return result.ToString();
    }

    /// <summary>
    /// Преобразует значение в объект данных для сохранения в файле
    /// </summary>
    /// <returns>Объект данных</returns>
    public MeasurandValueDto ToDto() => new()
    {
        Value = this._Value,
        UpperDeviation = this._UpperDeviation,
        LowerDeviation = this._LowerDeviation,
        ShowDeviations = this._ShowDeviations,
        ShowMeasurementUnit = this._ShowMeasurementUnit,
        MeasurementUnitId = this._MeasurementUnitId,
        Precision = this._Precision
    };

    /// <summary>
    /// Определяет, равен ли параметр other данному экземпляру
    /// </summary>
    /// <param name="other">Физическая величина, которую нужно сравнить с данным экземпляром </param>
    /// <returns>true, если значения равны; в противном случае — false</returns>
    public bool Equals(MeasurandValue? other) => this.Compare(other, ComparisonMethod.Equals);

    /// <summary>
    /// Equality uses AlmostEquals to tolerate floating-point noise, while ordering uses plain
    /// comparisons. Only the main value is compared, not the deviations or the unit.
    /// </summary>
    private bool Compare(double value, ComparisonMethod method)
    {
        switch (method)
        {
            case ComparisonMethod.Equals:
                return this._Value.AlmostEquals(value);
            case ComparisonMethod.NotEquals:
                return !this._Value.AlmostEquals(value);
            case ComparisonMethod.LessOrEquals:
                return this._Value <= value;
            case ComparisonMethod.Less:
                return this._Value < value;
            case ComparisonMethod.GreaterOrEquals:
                return this._Value >= value;
            case ComparisonMethod.Greater:
                return this._Value > value;
            default:
                throw new UnsupportedComparisonMethodException(method);
        }
    }

    private bool Compare(MeasurandValue value, ComparisonMethod method)
    {
        // Equals passes its argument here directly, so a null other reaches this check and gives
        // false for both Equals and NotEquals.
        if (value == default(MeasurandValue))
            return false;
        // All seven fields must match: the doubles through AlmostEquals, the unit id
        // case-insensitively and the rest exactly.
        var baseResult =
            this._Value.AlmostEquals(value.Value) &&
            this._UpperDeviation.AlmostEquals(value.UpperDeviation) &&
            this._LowerDeviation.AlmostEquals(value.LowerDeviation) &&
            this._ShowDeviations == value.ShowDeviations &&
            this._ShowMeasurementUnit == value.ShowMeasurementUnit &&
            string.Compare(this._MeasurementUnitId, value.MeasurementUnitId, StringComparison.OrdinalIgnoreCase) == 0 &&
            this._Precision == value.Precision;
        // No ordering is defined between two MeasurandValue objects; any method other than Equals
        // or NotEquals throws.
        switch (method)
        {
            case ComparisonMethod.Equals:
                return baseResult;
            case ComparisonMethod.NotEquals:
                return !baseResult;
            default:
                throw new UnsupportedComparisonMethodException(method);
        }
    }
}
