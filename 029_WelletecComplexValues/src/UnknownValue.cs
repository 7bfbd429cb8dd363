using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using Welletec.ComplexValues.DataModels;
using Welletec.Data;

namespace Welletec.ComplexValues
{
    /// <summary>
    /// Значение неизвестного типа.
    /// </summary>
    [DisplayName(typeof(Resources), "", "")]
    public sealed class UnknownValue : ComplexValue, ICloneable, IEquatable<UnknownValue>
    {
        /// <summary>
        /// Идентификатор значения.
        /// </summary>
        private Guid _Id = Guid.Empty;

        /// <summary>
        /// Сырые данные.
        /// </summary>
        private byte[] _Data = Array.Empty<byte>();

        /// <summary>
        /// Инициализация нового экземпляра класса по умолчанию.
        /// </summary>
        public UnknownValue()
        {
        }

        /// <summary>
        /// Инициализация нового экземпляра класса данными <paramref name="data"/>.
        /// </summary>
        /// <param name="data">Данные, используемые для инициализации экземпляра.</param>
        public UnknownValue(UnknownValueDto data)
        {
            // The array is taken by reference, so later changes to the transfer object's array
            // show through this value. A null Data from the transfer object is stored as null.
            _Id = data.Id;
            _Data = data.Data;
        }

        /// <summary>
        /// Получает или задает сырые данными.
        /// </summary>
        /// <value>
        /// Сырые данные.
        /// </value>
        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// Получает или задает идентификатор значения.
        /// </summary>
        /// <value>
        /// Идентификатор значения.
        /// </value>
        public Guid Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="UnknownValue"/> из массива байт.
        /// </summary>
        /// <param name="data">Массив байт.</param>
        /// <returns>Экземпляр <see cref="UnknownValue"/>.</returns>
        /// <exception cref="ArgumentNullException">Передано пустое значение.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="UnknownValue"/>.</exception>
        public static UnknownValue FromByteArray(byte[] data)
        {
            var value = new UnknownValue();
            using (var stream = new MemoryStream(data))
            using (var reader = new BinaryReader(stream, Encoding.UTF8))
            {
                try
                {
                    // The first 16 bytes are the identifier. With fewer bytes available ReadBytes
                    // returns a short array, and the Guid constructor throws, which the catch
                    // reports as a format error.
                    value._Id = new Guid(reader.ReadBytes(16));
                    // Everything after the identifier is the payload, so the data carries no
                    // length of its own and must be the last thing in the stream.
                    value._Data = reader.ReadBytes((int)(stream.Length - stream.Position));
                }
                catch (Exception exception)
                {
                    throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported, exception);
                }

                return value;
            }
        }

        /// <summary>
        /// Получает новый экземпляр <see cref="UnknownValue"/> из JSON данных.
        /// </summary>
        /// <param name="data">JSON данных.</param>
        /// <returns>Экземпляр <see cref="UnknownValue"/>.</returns>
        /// <exception cref="ArgumentNullException">Передано пустое значение.</exception>
        /// <exception cref="ArgumentException">Передана пустая строка.</exception>
        /// <exception cref="UnsupportedFormatException">Данные не могут быть преобразованы в экземпляр <see cref="UnknownValue"/>.</exception>
        public static UnknownValue FromJson(string data)
        {
            var model = JsonSerializer.Deserialize<UnknownValueDto>(data);
            if (model is null)
            {
                throw new UnsupportedFormatException(Welletec.Resources.DataFormatNotSupported);
            }

            return new UnknownValue(model);
        }

        /// <summary>
        /// Очищает текущее значение.
        /// </summary>
        public override void Clear()
        {
            _Id = Guid.Empty;
            _Data = Array.Empty<byte>();
        }

        /// <summary>
        /// Создает новый экземпляр <see cref="UnknownValue"/>, представляющий копию текущего экземпляра.
        /// </summary>
        /// <returns>Копия текущего экземпляра <see cref="UnknownValue"/>.</returns>
        public UnknownValue Clone()
        {
            // The byte array is cloned so the copy and the original do not share the payload.
            return new UnknownValue
            {
                _Id = _Id,
                _Data = (byte[])_Data.Clone()
            };
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Сравнивает текущее значение со значением <paramref name="value"/> посредством сравнения каждого из свойств.
        /// </summary>
        /// <param name="value">Значение, с которым необходимо сравнить текущее значение.</param>
        /// <param name="method">Метод сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="value"/>; в противном случае - значение <b>false</b>.</returns>
        /// <exception cref="UnsupportedComparisonMethodException">Неподдерживаемый метод сравнения.</exception>
        public override bool Compare(object value, ComparisonMethod method)
        {
            // A null argument or another type gives false even for NotEqual.
            if (value is not UnknownValue other)
            {
                return false;
            }

            return method switch
            {
                ComparisonMethod.Equals => _Id == other.Id && _Data.SequenceEqual(other.Data),
                ComparisonMethod.NotEquals => _Id != other.Id || !_Data.SequenceEqual(other.Data),
                _ => throw new UnsupportedComparisonMethodException(method)
            };
        }

        /// <summary>
        /// Получает представление значения в виде массива байт.
        /// </summary>
        /// <returns>Представление в виде массива байт.</returns>
        public override byte[] ToByteArray()
        {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                // The identifier is written first, as its 16 raw bytes, matching what
                // FromByteArray reads back.
                writer.Write(_Id.ToByteArray());
                // Write(byte[]) adds no length prefix. The payload fills the rest of the output,
                // which is why the reader takes all remaining bytes.
                writer.Write(_Data);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление.
        /// </summary>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString()
        {
            return Resources.UnsupportedValueType;
        }

        /// <summary>
        /// Выполняет преобразования значения в его эквивалентное строковое представление.
        /// </summary>
        /// <param name="format">Формат.</param>
        /// <param name="formatProvider">Провайдер форматирования.</param>
        /// <returns>Строковое представление текущего значения.</returns>
        public override string ToString(string format, IFormatProvider formatProvider)
        {
            return Resources.UnsupportedValueType;
        }

        /// <summary>
        /// Создает новый экземпляр класса <see cref="UnknownValueDto"/> на основе текущего экземпляра.
        /// </summary>
        /// <returns>Экземпляр класса <see cref="UnknownValueDto"/>, представляющий текущее значение.</returns>
        public UnknownValueDto ToDto()
        {
            // The payload is cloned, so changing the transfer object does not alter this value.
            return new UnknownValueDto
            {
                Id = _Id,
                Data = (byte[])_Data.Clone()
            };
        }

        /// <summary>
        /// Указывает, равно ли текущее значение значению, передаваемому в параметре <paramref name="other"/>.
        /// </summary>
        /// <param name="other">Значение для сравнения.</param>
        /// <returns>Значение <b>true</b> если текущее значение равно значению, переданному в параметре <paramref name="other"/>; в противном случае - значение <b>false</b>.</returns>
        public bool Equals(UnknownValue other)
        {
            return Compare(other, ComparisonMethod.Equals);
        }
    }
}
