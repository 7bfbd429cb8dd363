using System;
using System.ComponentModel;
using System.IO;
using static System.Text.Encoding;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.ComplexValues;

/// <summary>
/// Шероховатость
/// </summary>
[DisplayName(typeof(Resources), nameof(Resources.RoughnessValue), "Шероховатость")]
public sealed class RoughnessValue : ComplexValue, IEquatable<RoughnessValue>, ICloneable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.roughnessvalue
    /// </summary>
    public RoughnessValue()
    {
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.roughnessvalue с использованием переданного экземпляра класса welletec.complexvalues.datamodels.roughnessvaluedto
    /// </summary>
    /// <param name="data">Данные</param>
    public RoughnessValue(RoughnessValueDto data)
    {
        this._Ra = data.Ra;
        this._Rz = data.Rz;
        this._UseRa = data.UseRa;
    }

    private double _Ra;
    private double _Rz;
    /// <summary>
    /// Ra is the chosen parameter by default. Clear restores it to true.
    /// </summary>
    private bool _UseRa = true;

    /// <summary>
    /// Шероховатость Ra
    /// </summary>
    public double Ra
    {
        get { return this._Ra; }
        set { this._Ra = value; }
    }

    /// <summary>
    /// Шероховатость Rz
    /// </summary>
    public double Rz
    {
        get { return this._Rz; }
        set { this._Rz = value; }
    }

    /// <summary>
    /// Использовать Ra
    /// </summary>
    public bool UseRa
    {
        get { return this._UseRa; }
        set { this._UseRa = value; }
    }

    /// <summary>
    /// Создание значения с помощью массива байтов
    /// </summary>
    /// <param name="data">Массив байтов</param>
    /// <returns>Значение</returns>
    public static RoughnessValue FromByteArray(byte[] data)
    {
        var result = new RoughnessValue();
        using (var memStream = new MemoryStream(data))
        {
            using (var binaryReader = new BinaryReader(memStream, UTF8))
            {
                try
                {
                    var version = binaryReader.ReadByte();
                    // Only versions 2 and 3 are accepted. Both share the same layout, Ra, Rz, then
                    // the flag, so the version only gates acceptance.
                    if (version < 2 || version > 3)
                        throw new UnsupportedVersionException();
                    result._Ra = binaryReader.ReadDouble();
                    result._Rz = binaryReader.ReadDouble();
                    result._UseRa = binaryReader.ReadBoolean();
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
    public static RoughnessValue FromJson(string data)
    {
        var dto = JsonSerializer.Deserialize<RoughnessValueDto>(data);
        if (dto is null)
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
        return new RoughnessValue(dto);
    }

    /// <summary>
    /// Сброс значения в состояние по умолчанию
    /// </summary>
    public override void Clear()
    {
        this._Ra = 0d;
        this._Rz = 0d;
        this._UseRa = true;
    }

    /// <summary>
    /// Создание копии
    /// </summary>
    /// <returns>Копия</returns>
    public RoughnessValue Clone()
    {
        return new RoughnessValue()
        {
            _Ra = this._Ra,
            _Rz = this._Rz,
            _UseRa = this._UseRa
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
        // A bare double is compared only against the parameter selected by UseRa. Other types,
        // ints included, give false.
        if (value is double)
        {
            var num = (double)value;
            return this.Compare(num, method);
        }
        var m = value as RoughnessValue;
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
                // The version byte 3 must stay within the range FromByteArray accepts.
                binaryWriter.Write((byte)3);
                binaryWriter.Write(this._Ra);
                binaryWriter.Write(this._Rz);
                binaryWriter.Write(this._UseRa);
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
        if (EnsureFormat(format) == ComplexValueStringFormat.Tagged)
        {
            if (!this._UseRa)
                return "<!rough>Rz\u00A0" + this._Rz.ToString(formatProvider) + "</rough>";
            return "<!rough>Ra\u00A0" + this._Ra.ToString(formatProvider) + "</rough>";
        }
        if (!this._UseRa)
            return "Rz\u00A0" + this._Rz.ToString(formatProvider);
        return "Ra\u00A0" + this._Ra.ToString(formatProvider);
    }

    /// <summary>
    /// Преобразует значение в объект данных для сохранения в файле
    /// </summary>
    /// <returns>Объект данных</returns>
    public RoughnessValueDto ToDto() => new()
    {
        Ra = this._Ra,
        Rz = this._Rz,
        UseRa = this._UseRa
    };

    /// <summary>
    /// Определяет, равен ли параметр other данному экземпляру
    /// </summary>
    /// <param name="other">Шероховатость, которую нужно сравнить с данным экземпляром </param>
    /// <returns>true, если значения равны; в противном случае — false</returns>
    public bool Equals(RoughnessValue? other) => this.Compare(other, ComparisonMethod.Equals);

    private bool Compare(double value, ComparisonMethod method)
    {
        switch (method)
        {
            case ComparisonMethod.Equals:
                // Only approximate Equals and NotEquals are supported. Ordering methods throw.
                return this._UseRa ? this._Ra.AlmostEquals(value) : this._Rz.AlmostEquals(value);
            case ComparisonMethod.NotEquals:
                return this._UseRa ? !this._Ra.AlmostEquals(value) : !this._Rz.AlmostEquals(value);
            default:
                throw new UnsupportedComparisonMethodException(method);
        }
    }

    private bool Compare(RoughnessValue value, ComparisonMethod method)
    {
        // Equality between two values needs both Ra and Rz and the flag to match, even the
        // parameter that is not displayed.
        if (value == default(RoughnessValue))
            return false;
        switch (method)
        {
            case ComparisonMethod.Equals:
                return
                    this._Ra.AlmostEquals(value.Ra) &&
                    this._Rz.AlmostEquals(value.Rz) &&
                    this._UseRa == value.UseRa;
            case ComparisonMethod.NotEquals:
                return
                    !this._Ra.AlmostEquals(value.Ra) ||
                    !this._Rz.AlmostEquals(value.Rz) ||
                    this._UseRa != value.UseRa;
            default:
                throw new UnsupportedComparisonMethodException(method);
        }
    }
}
