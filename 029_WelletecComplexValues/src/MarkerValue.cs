using System;
using System.ComponentModel;
using System.IO;
using static System.Text.Encoding;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues;

/// <summary>
/// Маркер
/// </summary>
[DisplayName(typeof(Resources), nameof(Resources.MarkerValue), "Маркер")]
public sealed class MarkerValue : ComplexValue, IEquatable<MarkerValue>, ICloneable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.markervalue
    /// </summary>
    public MarkerValue()
    {
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.markervalue с использованием переданного экземпляра класса welletec.complexvalues.datamodels.markervaluedto
    /// </summary>
    /// <param name="data">Данные</param>
    public MarkerValue(MarkerValueDto data)
    {
        // Marker numbers are not range-checked, so zero and negative values pass through.
        this._Value = data.Value;
    }

    private int _Value;

    /// <summary>
    /// Номер
    /// </summary>
    public int Value
    {
        get { return this._Value; }
        set { this._Value = value; }
    }

    /// <summary>
    /// Создание значения с помощью массива байтов
    /// </summary>
    /// <param name="data">Массив байтов</param>
    /// <returns>Значение</returns>
    public static MarkerValue FromByteArray(byte[] data)
    {
        var result = new MarkerValue();
        using (var memStream = new MemoryStream(data))
        {
            using (var binaryReader = new BinaryReader(memStream, UTF8))
            {
                try
                {
                    // Only version 2 is accepted, so no older marker layout can be read.
                    var version = binaryReader.ReadByte();
                    if (version != 2)
                        throw new UnsupportedVersionException();
                    result._Value = binaryReader.ReadInt32();
                }
                catch (Exception exception)
                {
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
    public static MarkerValue FromJson(string data)
    {
        var dto = JsonSerializer.Deserialize<MarkerValueDto>(data);
        if (dto == null)
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
        return new MarkerValue()
        {
            _Value = dto.Value
        };
    }

    /// <summary>
    /// Сброс значения в состояние по умолчанию
    /// </summary>
    public override void Clear()
    {
        this._Value = 0;
    }

    /// <summary>
    /// Создание копии
    /// </summary>
    /// <returns>Копия</returns>
    public MarkerValue Clone()
    {
        return new MarkerValue()
        {
            _Value = this._Value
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
        // Null and any type other than int or MarkerValue compare as false, even for NotEquals.
        if (value == null)
            return false;
        int n;
        if (value is int)
        {
            n = (int)value;
        }
        else
        {
            var obj = value as MarkerValue;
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
                // The version byte 2 must match the only version FromByteArray accepts.
                binaryWriter.Write((byte)2);
                binaryWriter.Write(this._Value);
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
        // Tagged output wraps the number in a token tag. Every other format shows it in
        // parentheses, for example "(7)".
        if (newFormat == ComplexValueStringFormat.Tagged)
            return "<!token>" + this._Value.ToString(formatProvider) + "</token>";
        return "(" + this._Value.ToString(formatProvider) + ")";
    }

    /// <summary>
    /// Преобразует значение в объект данных для сохранения в файле
    /// </summary>
    /// <returns>Объект данных</returns>
    public MarkerValueDto ToDto() => new()
    {
        Value = this._Value
    };

    /// <summary>
    /// Определяет, равен ли параметр other данному экземпляру
    /// </summary>
    /// <param name="other">Целочисленное значение, которое нужно сравнить с данным экземпляром </param>
    /// <returns>true, если целочисленные значения равны; в противном случае — false</returns>
    public bool Equals(MarkerValue? other) => this.Compare(other, ComparisonMethod.Equals);
}
