using System;
using System.Text.Json.Nodes;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;
using Welletec.Extensions;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Значение переменного типа.
    /// </summary>
    [DisplayName(typeof(Resources), "VariantValue", "Переменное значение")]
    public sealed class VariantValue : ComplexValue, ICloneable, IEquatable<VariantValue>
    {
        /// <summary>
        /// Значение.
        /// </summary>
        private ComplexValue _Value = new IntegerValue();

        /// <summary>
        /// Тип значения.
        /// </summary>
        private ComplexValueType _ValueType = ComplexValueType.Integer;

        /// <summary>
        /// Инициализация нового экземпляра класса по умолчанию.
        /// </summary>
        public VariantValue()
        {
        }

        /// <summary>
        /// Инициализация нового экземпляра класса данными <paramref name="data"/>.
        /// </summary>
        /// <param name="data">Данные, используемые для инициализации экземпляра.</param>
        public VariantValue(VariantValueDto data)
        {
            // This also rejects a null Value, because the pattern match fails on null.
            if (!(data.Value is ComplexValueDto value))
            {
                throw new ArgumentException("Значение не является описанием сложного значения.");
            }

            // The type code is taken from the data as given. Nothing checks that it matches the
            // kind of value the factory builds.
            _ValueType = data.ValueType;
            _Value = ComplexValueFactory.CreateFromDto(value);
        }

        /// <summary>
        /// Получает сложное значение.
        /// </summary>
        public ComplexValue Value => _Value;

        /// <summary>
        /// Тип сложного значения.
        /// </summary>
        public ComplexValueType ValueType
        {
            get
            {
                return _ValueType;
            }
            set
            {
                // Changing the type discards the held value and replaces it with a fresh default
                // of the new type. Setting the same type keeps the current value.
                if (_ValueType != value)
                {
                    _ValueType = value;
                    _Value = ComplexValueFactory.CreateByType(value);
                }
            }
        }

        /// <summary>
        /// Создаёт экземпляр класса на основе переданного сложного значения.
        /// </summary>
        /// <param name="value">Сложное значение.</param>
        /// <returns>Экземпляр класса, содержащий копию сложного значения, переданного в параметре <paramref name="value"/>.</returns>
        public static VariantValue FromComplexValue(ComplexValue value)
        {
            // A variant passed in is unwrapped one level, so variants are never nested inside each
            // other.
            if (value is VariantValue variantValue)
            {
                return new VariantValue
                {
                    _ValueType = variantValue._ValueType,
                    _Value = ComplexValueFactory.CreateCopy(variantValue._Value)
                };
            }

            return new VariantValue
            {
                _ValueType = ComplexValueConverter.ToComplexValueType(value),
                _Value = ComplexValueFactory.CreateCopy(value)
            };
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="VariantValue"/> из массива байт.
        /// </summary>
        /// <param name="data">Массив байт.</param>
        /// <returns>Экземпляр <see cref="VariantValue"/>.</returns>
        /// <exception cref="ArgumentNullException">Передано пустое значение.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="VariantValue"/>.</exception>
        public static VariantValue FromByteArray(byte[] data)
        {
            var value = new VariantValue();

            using (var stream = new System.IO.MemoryStream(data))
            {
                try
                {
                    var version = stream.ReadByte();
                    // The first byte is the format version, and only 3 is accepted. That byte
                    // comes from ToByteArray. The check is inside the try, so the catch below
                    // turns a version failure into a format error.
                    if (version != 3)
                    {
                        throw new UnsupportedVersionException();
                    }

                    var valueTypeNumber = stream.ReadInt16();
                    // The type code is limited to -1..29, so codes outside the known range are
                    // rejected before the cast.
                    if ((valueTypeNumber < -1) || (valueTypeNumber > 29))
                    {
                        throw new UnknownComplexValueTypeException(valueTypeNumber);
                    }

                    var valueType = (ComplexValueType)valueTypeNumber;
                    // All remaining bytes are the inner value's own serialized form, so the inner
                    // value must be last in the stream.
                    var valueData = stream.ReadBytes((int)(stream.Length - stream.Position));
                    var complexValue = ComplexValueFactory.CreateFromByteArray(valueType, valueData);

                    value._ValueType = valueType;
                    value._Value = complexValue;
                }
                catch (UnsupportedFormatException)
                {
                    throw;
                }
                catch (Exception exception)
                {
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, exception);
                }

                return value;
            }
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="VariantValue"/> из JSON данных.
        /// </summary>
        /// <param name="data">JSON данных.</param>
        /// <returns>Экземпляр <see cref="VariantValue"/>.</returns>
        /// <exception cref="ArgumentNullException">Передано пустое значение.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="VariantValue"/>.</exception>
        public static VariantValue FromJson(string data)
        {
            // Parse errors and a non-numeric "valueType" are not wrapped here. The property names
            // are matched case-sensitively.
            var tree = JsonNode.Parse(data);
            var valueTypeNode = tree?.Root["valueType"];
            var valueNode = tree?.Root["value"];
            if (valueTypeNode is null || valueNode is null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }

            // The type code is cast without the range check done by FromByteArray.
            var valueType = (ComplexValueType)valueTypeNode.GetValue<int>();
            return new VariantValue
            {
                _ValueType = valueType,
                _Value = ComplexValueFactory.CreateFromJson(valueType, valueNode.ToString())
            };
        }

        /// <summary>
        /// Очищает текущее значение.
        /// </summary>
        public override void Clear()
        {
            // Clearing resets the value to a default integer, the same state as a new instance,
            // not to a cleared value of the current type.
            _ValueType = ComplexValueType.Integer;
            _Value = new IntegerValue();
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="VariantValue"/>, представляющий копию текущего экземпляра.
        /// </summary>
        /// <returns>Копия текущего экземпляра <see cref="VariantValue"/>.</returns>
        public VariantValue Clone()
        {
            return new VariantValue
            {
                _ValueType = _ValueType,
                _Value = ComplexValueFactory.CreateCopy(_Value)
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Сравнивает внутреннее значение и метод его получения с типом и методом получения переданного сложного значения <paramref name="value"/> посредством сравнения каждого из свойств.
        /// </summary>
        /// <param name="value">Значение, с которым необходимо сравнить текущее значение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="value"/>; в противном случае - значение <b>false</b>.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        public override bool Compare(object value, ComparisonMethod method)
        {
            if (value is null)
            {
                return false;
            }

            if (value is VariantValue variantValue)
            {
                // Variants of different types are never equal, so only NotEquals returns true.
                if (variantValue.ValueType != ValueType)
                {
                    return method == ComparisonMethod.NotEquals;
                }

                return _Value.Compare(variantValue.Value, method);
            }
            else
            {
                // A value that is not a variant is compared directly with the wrapped value.
                return _Value.Compare(value, method);
            }
        }

        /// <summary>
        /// Получает представление значения в виде массива байт.
        /// </summary>
        /// <returns>Представление в виде массива байт.</returns>
        public override byte[] ToByteArray()
        {
            using (var stream = new System.IO.MemoryStream())
            {
                stream.WriteByte(3);
                // The type code is written as a 16-bit integer, matching ReadInt16 in
                // FromByteArray. The inner bytes follow with no length prefix.
                stream.Write((short)_ValueType);

                var valueData = _Value.ToByteArray();
                stream.Write(valueData, 0, valueData.Length);

                return stream.ToArray();
            }
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление, используя <see cref="Globals.DefaultToStringCulture"/>.
        /// </summary>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString()
        {
            return _Value.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление, используя переданные параметры форматирования, характерные для текущего языкового соглашения и формата.
        /// </summary>
        /// <param name="format">Формат.</param>
        /// <param name="formatProvider">Провайдер форматирования или <b>null</b> для использования <see cref="Globals.DefaultToStringCulture"/>.</param>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return _Value.ToString(format, formatProvider);
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="VariantValueDto"/> на основе текущего экземпляра.
        /// </summary>
        /// <returns>Экземпляр класса <see cref="VariantValueDto"/>, представляющий текущее значение.</returns>
        public VariantValueDto ToDto()
        {
            return new VariantValueDto
            {
                ValueType = _ValueType,
                Value = ComplexValueConverter.ToDto(_Value)
            };
        }

        /// <summary>
        /// Указывает, равно ли текущее значение значению, передаваемому в параметре <paramref name="other"/>.
        /// </summary>
        /// <param name="other">Значение для сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="other"/>; в противном случае - значение <b>false</b>.</returns>
        public bool Equals(VariantValue other)
        {
            return Compare(other, ComparisonMethod.Equals);
        }
    }
}
