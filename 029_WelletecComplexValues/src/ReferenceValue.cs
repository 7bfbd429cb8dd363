using System;
using System.ComponentModel;
using System.Text;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues;

/// <summary>
/// Ссылка
/// </summary>
[DisplayName(typeof(Resources), nameof(Resources.ReferenceValue), "Ссылка")]
public sealed class ReferenceValue : ComplexValue, IEquatable<ReferenceValue>, ICloneable
{
    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.referencevalue
    /// </summary>
    public ReferenceValue()
    {
    }

    /// <summary>
    /// Инициализирует новый экземпляр класса welletec.complexvalues.referencevalue с использованием переданного экземпляра класса welletec.complexvalues.datamodels.referencevaluedto
    /// </summary>
    /// <param name="data">Данные</param>
    public ReferenceValue(ReferenceValueDto data)
    {
        // A null value in the data is stored as empty, the same as the setter.
        this._Value = data.Value ?? string.Empty;
    }

    private string _Value = string.Empty;

    /// <summary>
    /// Ссылка
    /// </summary>
    public string Value
    {
        get { return this._Value; }
        set { this._Value = value ?? string.Empty; }
    }

    /// <summary>
    /// Создание значения с помощью массива байтов
    /// </summary>
    /// <param name="data">Массив байтов</param>
    /// <returns>Значение</returns>
    public static ReferenceValue FromByteArray(byte[] data)
    {
        var result = new ReferenceValue();
        try
        {
            // The whole array is taken as UTF-8 text with no version byte or length prefix. An
            // empty array gives an empty reference.
            result._Value = Encoding.UTF8.GetString(data);
        }
        catch (Exception exception)
        {
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, exception);
        }
        return result;
    }

    /// <summary>
    /// Создание значения с помощью JSON-строки
    /// </summary>
    /// <param name="data">Данные значения</param>
    /// <returns>Значение</returns>
    /// <exception cref="UnsupportedFormatException">Неподдерживаемый формат</exception>
    public static ReferenceValue FromJson(string data)
    {
        var dto = JsonSerializer.Deserialize<ReferenceValueDto>(data);
        if (dto is null)
            throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
        return new ReferenceValue(dto);
    }

    /// <summary>
    /// Сброс значения в состояние по умолчанию
    /// </summary>
    public override void Clear()
    {
        this._Value = string.Empty;
    }

    /// <summary>
    /// Создание копии
    /// </summary>
    /// <returns>Копия</returns>
    public ReferenceValue Clone()
    {
        return new ReferenceValue()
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
        if (value == null)
            return false;
        string text;
        // Any other type is compared through its ToString text.
        var stringValue = value as string;
        if (stringValue != null)
        {
            text = stringValue;
        }
        else
        {
            var referenceValue = value as ReferenceValue;
            if (referenceValue != null)
                text = referenceValue.Value;
            else
                text = value.ToString() ?? string.Empty;
        }
        switch (method)
        {
            case ComparisonMethod.Equals:
                // Comparisons are ordinal and case-sensitive.
                return string.CompareOrdinal(this._Value, text) == 0;
            case ComparisonMethod.NotEquals:
                return string.CompareOrdinal(this._Value, text) != 0;
            case ComparisonMethod.Contains:
                // IndexOf matches the text at any position. An empty argument always matches, so
                // NotContains with "" is always false.
                return this._Value.IndexOf(text, StringComparison.Ordinal) >= 0;
            case ComparisonMethod.NotContains:
                return this._Value.IndexOf(text, StringComparison.Ordinal) < 0;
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
        // The output is raw UTF-8 with no header, which FromByteArray reads back unchanged.
        return Encoding.UTF8.GetBytes(this._Value);
    }

    /// <summary>
    /// Преобразование значения в строку
    /// </summary>
    /// <returns>Строка</returns>
    public override string ToString()
        => this._Value;

    /// <summary>
    /// Преобразование значения в строку по формату и с учетом локализации
    /// </summary>
    /// <param name="format">Формат</param>
    /// <param name="formatProvider">Учет локализации</param>
    /// <returns>Строка</returns>
    public override string ToString(string format, IFormatProvider formatProvider)
        => this._Value;

    /// <summary>
    /// Преобразует значение в объект данных для сохранения в файле
    /// </summary>
    /// <returns>Объект данных</returns>
    public ReferenceValueDto ToDto() => new()
    {
        Value = this._Value
    };

    /// <summary>
    /// Определяет, равен ли параметр other данному экземпляру
    /// </summary>
    /// <param name="other">Ссылка, которую нужно сравнить с данным экземпляром </param>
    /// <returns>true, если ссылки равны; в противном случае — false</returns>
    public bool Equals(ReferenceValue? other) => this.Compare(other, ComparisonMethod.Equals);
}
