/*
 * Keeps a profile parameter's value as raw bytes and exposes it as invariant-culture text through
 * DisplayValue, which picks the conversion from ValueType in both directions. In XML, the name and
 * type are attributes and DisplayValue is the element text, while Value itself is not serialized.
 * ValueType must be set before DisplayValue is assigned, because the setter reads it to choose the
 * parser.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml.Serialization;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Параметр профиля.
    /// </summary>
    public record ProfileParameter
    {
        /// <summary>
        /// Возвращает или задаёт имя параметра.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задаёт тип данных параметра.
        /// </summary>
        [XmlAttribute("type")]
        public ProfileParameterValueType ValueType { get; set; }

        /// <summary>
        /// Возвращает или задаёт двоичное представление значения параметра.
        /// </summary>
        [XmlIgnore]
        public byte[] Value { get; set; }

        /// <summary>
        /// Возвращает или задаёт строковое представление значения параметра.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><see cref="ValueType"/> имеет неизвестное значение.</exception>
        [XmlText]
        public string DisplayValue
        {
            get
            {
                // Numeric types are read from the leading bytes in the machine's byte order. For
                // example, Int with bytes 05 00 00 00 on a little-endian machine gives "5". An
                // unknown type yields an empty string here instead of an exception.
                return ValueType switch
                {
                    ProfileParameterValueType.Int => BitConverter.ToInt32(Value).ToString(CultureInfo.InvariantCulture),
                    ProfileParameterValueType.Long => BitConverter.ToInt64(Value).ToString(CultureInfo.InvariantCulture),
                    ProfileParameterValueType.Double => BitConverter.ToDouble(Value).ToString(CultureInfo.InvariantCulture),
                    ProfileParameterValueType.String => Encoding.Unicode.GetString(Value),
                    ProfileParameterValueType.Binary => Convert.ToBase64String(Value),
                    _ => string.Empty,
                };
            }
            set
            {
                // Each case replaces Value with a new array. int.Parse with NumberStyles.Integer
                // accepts "-12" but rejects "1,000" or "1.5" with a FormatException.
                switch (ValueType)
                {
                    case ProfileParameterValueType.Int:
                        Value = BitConverter.GetBytes(int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case ProfileParameterValueType.Long:
                        Value = BitConverter.GetBytes(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
                        break;
                    case ProfileParameterValueType.Double:
                        Value = BitConverter.GetBytes(double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture));
                        break;
                    // Encoding.Unicode is UTF-16 little-endian, so "AB" becomes 41 00 42 00, two
                    // bytes per character.
                    case ProfileParameterValueType.String:
                        Value = Encoding.Unicode.GetBytes(value);
                        break;
                    // The Base64 text "AQI=" decodes to the two bytes 01 02, and malformed text
                    // throws a FormatException.
                    case ProfileParameterValueType.Binary:
                        Value = Convert.FromBase64String(value);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(Resources.UnsupportedValueType);
                }
            }
        }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ProfileParameter"/>.
        /// </summary>
        public ProfileParameter()
        {
            Name = string.Empty;
            // Starts with an empty array so that a new instance does not hold a null Value.
            Value = Array.Empty<byte>();
        }
    }
}
