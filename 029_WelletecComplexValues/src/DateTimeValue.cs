using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Measurements;
using System;
using System.Globalization;
using System.Text.Json;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Сложное значение типа "Дата и время".
    /// </summary>
    [DisplayName(typeof(Resources), "DateTimeValue", "Дата и время")]
    public sealed class DateTimeValue : ComplexValue, ICloneable, IEquatable<DateTimeValue>
    {
        #region Поля

        /// <summary>
        /// A new instance starts out empty, equal to EmptyValue, rather than at default(DateTime).
        /// </summary>
        private DateTime _Value = EmptyValue;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Возвращает новый экземпляр типа <see cref="DateTimeValue"/>.
        /// </summary>
        public DateTimeValue()
        {
        }

        /// <summary>
        /// Возвращает новый экземпляр типа <see cref="DateTimeValue"/>, заполненный из DTO-модели.
        /// </summary>
        /// <param name="data">DTO-модель.</param>
        public DateTimeValue(DateTimeValueDto data)
        {
            // The DTO value is copied without a range check, so a date at or before EmptyValue
            // produces an empty value.
            _Value = data.Value;
        }

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает или задаёт значение.
        /// </summary>
        public DateTime Value
        {
            get => _Value;
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Возвращает значение, показывающее, является ли значение пустым.
        /// </summary>
        public override bool IsEmpty
        {
            // Any date at or before EmptyValue counts as empty, not only EmptyValue itself.
            // Earlier dates, including default(DateTime), are also reported as empty.
            get => _Value <= EmptyValue;
        }

        #endregion

        /// <summary>
        /// This marker stands for "no date". IsEmpty, Clear, the field initializer and ToString all
        /// rely on it, so changing it changes which stored dates read as empty.
        /// </summary>
        public static readonly DateTime EmptyValue = DateTime.FromOADate(2.0);

        #region Методы

        /// <summary>
        /// Создаёт сложное значение и заполняет его данными из массива байт.
        /// </summary>
        /// <param name="data">Массив байт.</param>
        /// <returns>Созданное сложное значение.</returns>
        /// <exception cref="UnsupportedFormatException">Неверный формат массива байт.</exception>
        public static DateTimeValue FromByteArray(byte[] data)
        {
            // The binary form is exactly the eight bytes of DateTime.ToBinary, matching
            // ToByteArray. Any other length is rejected before conversion is attempted.
            if (data.Length != 8)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }

            DateTimeValue result = new();
            try
            {
                // BitConverter reads in the machine's byte order, the same order that ToByteArray
                // writes, so the bytes round-trip on machines of the same endianness. FromBinary
                // also restores the DateTime Kind, and for Local values it applies the current
                // time zone.
                result._Value = DateTime.FromBinary(BitConverter.ToInt64(data, 0));
            }
            catch (Exception ex)
            {
                // FromBinary throws on tick counts that are out of range. That failure is
                // rewrapped so callers see the same exception type as for a wrong length.
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, ex);
            }
            return result;
        }

        /// <summary>
        /// Создаёт сложное значение и заполняет его данными из JSON-строки.
        /// </summary>
        /// <param name="data">JSON-строка.</param>
        /// <returns>Созданное сложное значение.</returns>
        /// <exception cref="UnsupportedFormatException">Неверный формат данных.</exception>
        public static DateTimeValue FromJson(string data)
        {
            DateTimeValueDto? dto = JsonSerializer.Deserialize<DateTimeValueDto>(data);
            if (dto == null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }
            // The deserialized date is taken as is, so JSON without a Value yields whatever
            // default the DTO holds.
            return new DateTimeValue
            {
                _Value = dto.Value
            };
        }

        /// <summary>
        /// Сбрасывает значение в исходное состояние.
        /// </summary>
        public override void Clear()
        {
            _Value = EmptyValue;
        }

        /// <summary>
        /// Создаёт копию значения.
        /// </summary>
        /// <returns>Созданная копия.</returns>
        public DateTimeValue Clone()
        {
            return new DateTimeValue
            {
                _Value = _Value
            };
        }

        /// <summary>
        /// Создаёт копию значения.
        /// </summary>
        /// <returns>Созданная копия.</returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Выполняет сравнение текущего сложного значения с указанным объектом.
        /// </summary>
        /// <param name="value">Объект, с которым выполняется сравнение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>true - если значения равны.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        public override bool Compare(object? value, ComparisonMethod method)
        {
            // A null argument is never equal to any value, so Compare returns false here even for
            // NotEqual. Equals(null) relies on this.
            if (value == null)
            {
                return false;
            }
            DateTime valueDateTime;
            if (value is DateTime edt)
            {
                valueDateTime = edt;
            }
            else if (value is double doubleValue)
            {
                // A double is read as an OLE Automation date. FromOADate throws for doubles
                // outside its valid range, and that exception is not caught here.
                valueDateTime = DateTime.FromOADate(doubleValue);
            }
            else if (value is long longValue)
            {
                // A long is read as DateTime.ToBinary output, the same encoding used by
                // ToByteArray, not as a raw tick count.
                valueDateTime = DateTime.FromBinary(longValue);
            }
            else if (value is DateTimeValue dtv)
            {
                valueDateTime = dtv.Value;
            }
            else
            {
                // Unsupported argument types return false for every method, including NotEqual,
                // instead of throwing.
                return false;
            }
            // The DateTime operators compare ticks only and ignore Kind. A Utc value and a Local
            // value with the same ticks are therefore equal.
            return method switch
            {
                ComparisonMethod.Equals => _Value == valueDateTime,
                ComparisonMethod.NotEquals => _Value != valueDateTime,
                ComparisonMethod.Less => _Value < valueDateTime,
                ComparisonMethod.LessOrEquals => _Value <= valueDateTime,
                ComparisonMethod.Greater => _Value > valueDateTime,
                ComparisonMethod.GreaterOrEquals => _Value >= valueDateTime,
                _ => throw new UnsupportedComparisonMethodException(method),
            };
        }

        /// <summary>
        /// Возвращает массив байт, представляющий значение.
        /// </summary>
        /// <returns>Массив байт.</returns>
        public override byte[] ToByteArray()
        {
            // Eight bytes from ToBinary, which keeps the Kind. FromByteArray expects exactly this
            // layout.
            return BitConverter.GetBytes(_Value.ToBinary());
        }

        /// <summary>
        /// Возвращает строковое представление текущего объекта.
        /// </summary>
        /// <returns>Строковое представление текущего объекта.</returns>
        public override string ToString()
        {
            // The pattern comes from the current culture while the provider is the default
            // culture, so date symbols follow Globals.DefaultToStringCulture.
            return ToString(CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern, Globals.DefaultToStringCulture);
        }

        /// <summary>
        /// Форматирует значение текущего экземпляра с помощью указанного формата и сведений о формате, зависящих от культуры.
        /// </summary>
        /// <param name="format">Стандартная или пользовательская строка формата, определяющая формат отображения даты и времени.</param>
        /// <param name="formatProvider">Объект, предоставляющий сведения о формате для конкретной культуры.</param>
        /// <returns>Строковое представление значения текущего экземпляра, заданное параметром format.
        /// Если значением свойства является пустая строка, метод возвращает пустую строку.</returns>
        public override string ToString(string format, IFormatProvider? formatProvider)
        {
            // Only the exact EmptyValue prints as an empty string. Earlier dates that IsEmpty also
            // treats as empty are still formatted.
            if (_Value == EmptyValue)
            {
                return string.Empty;
            }
            // A null provider falls back to the default culture rather than to the current
            // thread's culture.
            formatProvider ??= Globals.DefaultToStringCulture;
            // "S" and "S1" are the complex values' plain-text codes, not DateTime formats: a date's
            // plain text is the short date that ToString() gives.
            if (EnsureFormat(format) != ComplexValueStringFormat.Tagged)
            {
                format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            }
            return _Value.ToString(format, formatProvider);
        }

        /// <summary>
        /// Возвращает DTO-модель для сериализации.
        /// </summary>
        /// <returns>DTO-модель.</returns>
        public DateTimeValueDto ToDto()
        {
            return new DateTimeValueDto
            {
                Value = _Value,
            };
        }

        /// <summary>
        /// Указывает, равен ли текущий объект другому объекту того же типа.
        /// </summary>
        /// <param name="other">Объект, который требуется сравнить с данным объектом.</param>
        /// <returns>true, если текущий объект равен параметру other; в противном случае - false.</returns>
        public bool Equals(DateTimeValue? other)
        {
            // Equality goes through Compare, so a null other yields false. Because Compare ignores
            // Kind, two values with the same ticks but different Kind are equal.
            return Compare(other, ComparisonMethod.Equals);
        }

        #endregion
    }
}
