using System;
using System.ComponentModel;
using System.IO;
using static System.Text.Encoding;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Measurements;

namespace Welletec.ComplexValues;

/// <summary>
/// Целое число
/// </summary>
[DisplayName(typeof(Resources), nameof(Resources.IntegerValue), "Целое число")]
public sealed class IntegerValue : ComplexValue, IEquatable<IntegerValue>, ICloneable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.integervalue
    /// </summary>
    public IntegerValue()
    {
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.integervalue с использованием переданного экземпляра класса welletec.complexvalues.datamodels.integervaluedto
    /// </summary>
    /// <param name="data">Данные</param>
    public IntegerValue(IntegerValueDto data)
    {
        // A null unit id in the data is stored as empty, so the field is never null.
        this._Value = data.Value;
        this._MeasurementUnitId = data.MeasurementUnitId ?? string.Empty;
    }

    private int _Value;
    private string _MeasurementUnitId = string.Empty;

    /// <summary>
    /// Числовое значение
    /// </summary>
    public int Value
    {
        get { return this._Value; }
        set { this._Value = value; }
    }

    /// <summary>
    /// Идентификатор единицы измерения
    /// </summary>
    public string MeasurementUnitId
    {
        get { return this._MeasurementUnitId; }
        // Null is stored as empty, which keeps the invariant that the unit id is never null.
        set { this._MeasurementUnitId = value ?? string.Empty; }
    }

    /// <summary>
    /// Создание значения с помощью массива байтов
    /// </summary>
    /// <param name="data">Массив байтов</param>
    /// <returns>Значение</returns>
    public static IntegerValue FromByteArray(byte[] data)
    {
        var result = new IntegerValue();
        using (var memStream = new MemoryStream(data))
        {
            using (var binaryReader = new BinaryReader(memStream, UTF8))
            {
                try
                {
                    // A stream of exactly 4 bytes is read as a bare Int32 with no version byte and
                    // is treated as version 1. Any other length starts with a version byte. For
                    // example, 5 bytes are read as version, then Int32, and nothing is left for a
                    // unit.
                    var version = memStream.Length == 4 ? (byte)1 : binaryReader.ReadByte();
                    result._Value = binaryReader.ReadInt32();
                    // Only version 2 and above carry the unit id, as a length-prefixed UTF-8
                    // string after the number. Older data gets an empty unit.
                    result._MeasurementUnitId = version > 1 ? binaryReader.ReadString() : string.Empty;
                }
                catch (Exception exception)
                {
                    // Every read failure, including a truncated stream, is reported as one format
                    // error with the cause kept as the inner exception.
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
    public static IntegerValue FromJson(string data)
    {
        // A JSON literal null deserializes to null and is rejected below. Malformed JSON throws
        // from the serializer itself, not as UnsupportedFormatException.
        var dto = JsonSerializer.Deserialize<IntegerValueDto>(data);
        if (dto == null)
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
        return new IntegerValue()
        {
            _Value = dto.Value,
            _MeasurementUnitId = dto.MeasurementUnitId ?? string.Empty
        };
    }

    /// <summary>
    /// Сброс значения в состояние по умолчанию
    /// </summary>
    public override void Clear()
    {
        this._Value = 0;
        this._MeasurementUnitId = string.Empty;
    }

    /// <summary>
    /// Создание копии
    /// </summary>
    /// <returns>Копия</returns>
    public IntegerValue Clone()
    {
        return new IntegerValue()
        {
            _Value = this._Value,
            _MeasurementUnitId = this._MeasurementUnitId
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
        // A plain int and another IntegerValue are the only comparable inputs. Anything else, null
        // included, compares as false for every method, NotEquals too.
        if (value == null)
            return false;
        int n;
        // Only the number is compared. The unit id is ignored, so 5 mm and 5 kg are equal.
        if (value is int)
        {
            n = (int)value;
        }
        else
        {
            var obj = value as IntegerValue;
            if (obj != null)
                n = obj.Value;
            else
                return false;
        }
        switch (method)
        {
            case ComparisonMethod.Equals:
                return this._Value == n;
            case ComparisonMethod.NotEquals:
                return this._Value != n;
            case ComparisonMethod.LessOrEquals:
                return this._Value <= n;
            case ComparisonMethod.Less:
                return this._Value < n;
            case ComparisonMethod.GreaterOrEquals:
                return this._Value >= n;
            case ComparisonMethod.Greater:
                return this._Value > n;
            default:
                throw new UnsupportedComparisonMethodException(method);
        }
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
                // Always writes the version-2 layout: version byte, Int32, then the unit id. Even
                // an empty unit adds one length byte, so the output is never 4 bytes long and is
                // never mistaken for the bare legacy form.
                binaryWriter.Write((byte)2);
                binaryWriter.Write(this._Value);
                binaryWriter.Write(this._MeasurementUnitId);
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
        if (formatProvider == null)
            formatProvider = Globals.DefaultToStringCulture;
        var result = this._Value.ToString(formatProvider);
        // The unit is looked up only for its designation. A missing unit or an empty designation
        // prints the bare number.
        var unit = Welletec.Measurements.UnitsDirectory.Instance.FindUnit(this._MeasurementUnitId);
        return string.IsNullOrEmpty(unit?.Designation) ? result : result + "\u00A0" + unit.Designation;
    }

    /// <summary>
    /// Преобразует значение в объект данных для сохранения в файле
    /// </summary>
    /// <returns>Объект данных</returns>
    public IntegerValueDto ToDto() => new()
    {
        Value = this._Value,
        MeasurementUnitId = this._MeasurementUnitId == string.Empty ? null : this._MeasurementUnitId
    };

    /// <summary>
    /// Определяет, равен ли параметр other данному экземпляру
    /// </summary>
    /// <param name="other">Целочисленное значение, которое нужно сравнить с данным экземпляром </param>
    /// <returns>true, если целочисленные значения равны; в противном случае — false</returns>
    public bool Equals(IntegerValue? other) => this.Compare(other, ComparisonMethod.Equals);
}
