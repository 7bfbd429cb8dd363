/*
 * Holds a real number with an optional decimal precision and unit id. It converts the number to a
 * versioned binary form, a DTO for JSON and display text. Precision only affects ToString, which
 * rounds the number and then appends the designation of the unit found in UnitsDirectory.
 * Comparison uses the number alone, against a double or another DoubleValue, with AlmostEquals for
 * equality and exact operators for ordering.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.Json;

using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;
using Welletec.Measurements;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Вещественное число
    /// </summary>
    [DisplayName(typeof(Resources), nameof(Resources.DoubleValue), "Вещественное число")]
    public sealed class DoubleValue : ComplexValue, ICloneable, IEquatable<DoubleValue>
    {
        private double _Value;
        /// <summary>
        /// -1 means no rounding. The Precision setter raises lower values to -1, but the DTO
        /// constructor, FromJson and FromByteArray store the value as given, and ToString treats
        /// every negative value the same.
        /// </summary>
        private int _Precision = -1;
        private string _MeasurementUnitId = string.Empty;

        public DoubleValue()
        {
        }

        /// <summary>
        /// data must not be null. A null unit id becomes an empty string, which reverses ToDto's
        /// empty-to-null mapping.
        /// </summary>
        public DoubleValue(DoubleValueDto data)
        {
            this._Value = data.Value;
            this._Precision = data.Precision;
            this._MeasurementUnitId = data.MeasurementUnitId ?? string.Empty;
        }

        /// <summary>
        /// Значение вещественного числа
        /// </summary>
        public double Value
        {
            get
            {
                return _Value;
            }
            set
            {
                this._Value = value;
            }
        }

        /// <summary>
        /// Число знаков после запятой.
        /// Если значение меньше 0, то точность не ограничивается.
        /// </summary>
        public int Precision
        {
            get
            {
                return this._Precision;
            }
            set
            {
                // For example, -5 becomes -1, while -1, 0 and positive values are kept.
                this._Precision = value >= -1 ? value : -1;
            }
        }

        /// <summary>
        /// Идентификатор единицы измерения
        /// </summary>
        public string MeasurementUnitId
        {
            get
            {
                return this._MeasurementUnitId;
            }
            set
            {
                this._MeasurementUnitId = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Null data fails in the MemoryStream constructor, which runs before the try, so it
        /// escapes as ArgumentNullException. Version 2 has no unit id, which then stays empty.
        /// Other versions and truncated input are wrapped as UnsupportedFormatException.
        /// </summary>
        public static new DoubleValue FromByteArray(byte[] data)
        {
            var result = new DoubleValue();
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                try
                {
                    var version = reader.ReadByte();
                    if (version < 2 || version > 3)
                    {
                        throw new UnsupportedVersionException();
                    }

                    result._Value = reader.ReadDouble();
                    result._Precision = reader.ReadInt32();
                    if (version > 2)
                    {
                        result._MeasurementUnitId = reader.ReadString();
                    }
                }
                catch (Exception ex)
                {
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
                }

                return result;
            }
        }

        /// <summary>
        /// Builds the instance directly, with the same null-to-empty unit mapping as the DTO
        /// constructor. A JSON literal null gives a null DTO and UnsupportedFormatException.
        /// </summary>
        public static new DoubleValue FromJson(string data)
        {
            var dto = System.Text.Json.JsonSerializer.Deserialize<DoubleValueDto>(data);
            if (dto == null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }

            return new DoubleValue
            {
                _Value = dto.Value,
                _Precision = dto.Precision,
                _MeasurementUnitId = dto.MeasurementUnitId ?? string.Empty
            };
        }

        public override void Clear()
        {
            this._Value = default;
            this._Precision = -1;
            this._MeasurementUnitId = string.Empty;
        }

        public DoubleValue Clone()
        {
            return new DoubleValue
            {
                _Value = this._Value,
                _Precision = this._Precision,
                _MeasurementUnitId = this._MeasurementUnitId,
            };
        }

        object ICloneable.Clone() => this.Clone();

        /// <summary>
        /// Сравнивает два объекта вещественных чисел с учётом заданного способа сравнения.
        /// По умолчанию, сравнение вещественных чисел выполняется методом <see cref="ComparisonMethod.Equals"/>
        /// </summary>
        /// <param name="value">Значение вещественного числа или объект данного класса</param>
        /// <param name="method">Метод сравнения</param>
        /// <returns>Значение true, если сравнивемые объекты эквивалентны</returns>
        public override bool Compare(object? value, ComparisonMethod method)
        {
            // Null or a type other than double or DoubleValue returns false for every method,
            // including NotEquals.
            if (value is null)
            {
                return false;
            }

            // Precision and unit id take no part in comparison, so 1 with one unit id equals 1
            // with any other.
            double val;
            if (value is double d)
            {
                val = d;
            }
            else if (value is DoubleValue dv)
            {
                val = dv.Value;
            }
            else
            {
                return false;
            }

            // Equals and NotEquals use AlmostEquals, while ordering uses exact operators. Any
            // other method throws UnsupportedComparisonMethodException.
            switch (method)
            {
                case ComparisonMethod.Equals:
                    {
                        return this._Value.AlmostEquals(val);
                    }

                case ComparisonMethod.NotEquals:
                    {
                        return !this._Value.AlmostEquals(val);
                    }

                case ComparisonMethod.Less:
                    {
                        return this._Value < val;
                    }

                case ComparisonMethod.LessOrEquals:
                    {
                        return this._Value <= val;
                    }

                case ComparisonMethod.Greater:
                    {
                        return this._Value > val;
                    }

                case ComparisonMethod.GreaterOrEquals:
                    {
                        return this._Value >= val;
                    }

                default:
                    throw new UnsupportedComparisonMethodException(method);
            }
        }

        public override byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                // Version 3 layout: double, Int32 precision, length-prefixed UTF-8 unit id,
                // matching the order FromByteArray reads.
                writer.Write((byte)3); // Версия объекта
                writer.Write(this._Value);
                writer.Write(this._Precision);
                writer.Write(this._MeasurementUnitId);
                writer.Flush();

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Возвращает строковое представление вещественного числа в текущей культуре.
        /// </summary>
        public override string ToString()
        {
            return this.ToString(string.Empty, Globals.DefaultToStringCulture);
        }

        /// <summary>
        /// The format argument is ignored. Precision 0 rounds to an integer, a positive precision
        /// rounds to that many decimals (at most 15), and a negative one prints the raw value. Math.Round uses
        /// banker's rounding by default, so 2.5 with precision 0 gives 2.
        /// </summary>
        public override string ToString(string? format, IFormatProvider? formatProvider)
        {
            formatProvider ??= Globals.DefaultToStringCulture;

            var stringValue = string.Empty;
            if (this._Precision == 0)
            {
                stringValue = Math.Round(this._Value).ToString(formatProvider);
            }
            else if (this._Precision > 0)
            {
                // For example, 3.14159 with precision 2 prints 3.14 in a culture using '.' as the
                // separator. A precision of 20 is capped at 15, because Math.Round throws for more
                // than 15 digits.
                stringValue = Math.Round(this._Value, Math.Min(this._Precision, 15)).ToString(formatProvider);
            }
            else
            {
                stringValue = this._Value.ToString(formatProvider);
            }

            var unit = UnitsDirectory.Instance.FindUnit(this._MeasurementUnitId);
            // An unknown id or an empty designation returns the number alone. Otherwise a
            // non-breaking space joins the number and the designation.
            if (string.IsNullOrEmpty(unit?.Designation))
            {
                return stringValue;
            }

            return stringValue + "\u00A0" + unit.Designation;
        }

        public DoubleValueDto ToDto()
        {
            // An empty unit id is written as null, and both DTO readers turn null back into empty,
            // so the round trip keeps the value.
            return new DoubleValueDto
            {
                Value = this._Value,
                Precision = this._Precision,
                MeasurementUnitId = this._MeasurementUnitId == string.Empty ? null : this._MeasurementUnitId,
            };
        }

        /// <summary>
        /// A null argument gives false through Compare.
        /// </summary>
        public bool Equals(DoubleValue? other) => this.Compare(other, ComparisonMethod.Equals);
    }
}
