/*
 * Converts profile parameter values between stored byte arrays and text, chosen by value type.
 * Numbers use BitConverter in machine byte order, strings UTF-16 and binary Base64; empty input
 * maps to a zero or empty value instead of failing.
 */
namespace Welletec.Common.Web.Server;

using System.Globalization;
using System.Text;

/// <summary>
/// Провайдер для конвертации значений параметров.
/// </summary>
internal static class ParameterValueConverter
{
    /// <summary>
    /// Конвертирует массив байт в строку.
    /// </summary>
    /// <param name="value">Значение.</param>
    /// <param name="valueType">Тип значения</param>
    /// <returns>Строковое представление.</returns>
    public static string ConvertToString(byte[] value, ProfileParameterValueType valueType)
    {
        // An empty array reads as "0" for numeric types and as an empty string for every other
        // type.
        if (value.Length == 0)
        {
            return valueType switch
            {
                ProfileParameterValueType.Int or ProfileParameterValueType.Long or ProfileParameterValueType.Double => "0",
                _ => string.Empty
            };
        }

        // Numbers read only the first 4 or 8 bytes; a shorter non-empty array makes BitConverter
        // throw ArgumentException. Example: Int with bytes 01 00 00 00 yields "1" on little-endian
        // machines.
        return valueType switch
        {
            ProfileParameterValueType.Int        => BitConverter.ToInt32(value).ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.Long       => BitConverter.ToInt64(value).ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.Double          => BitConverter.ToDouble(value).ToString(CultureInfo.InvariantCulture),
            ProfileParameterValueType.String         => Encoding.Unicode.GetString(value),
            ProfileParameterValueType.Binary     => Convert.ToBase64String(value),
            _ => string.Empty
        };
    }

    /// <summary>
    /// Конвертирует строковое представление значения в массив байт.
    /// </summary>
    /// <param name="value">Значение.</param>
    /// <param name="valueType">Тип значения</param>
    /// <returns>Массив байт.</returns>
    public static byte[] ConvertToByteArray(string value, ProfileParameterValueType valueType)
    {
        var bytes = Array.Empty<byte>();
        // Empty text gives zero-valued bytes for numeric types (4, 8 and 8 bytes) and an empty
        // array for String, Binary and unknown types.
        if (value.Length == 0)
        {
            switch (valueType)
            {
                case ProfileParameterValueType.Int:
                    bytes = BitConverter.GetBytes(0);
                    break;
                case ProfileParameterValueType.Long:
                    bytes = BitConverter.GetBytes(0L);
                    break;
                case ProfileParameterValueType.Double:
                    bytes = BitConverter.GetBytes(0d);
                    break;
            }

            return bytes;
        }

        switch (valueType)
        {
            case ProfileParameterValueType.Int:
                // Text that fails to parse leaves the empty array, which ConvertToString later
                // shows as "0"; for example "abc" as Int returns no bytes.
                if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var intValue))
                {
                    bytes = BitConverter.GetBytes(intValue);
                }

                break;
            case ProfileParameterValueType.Long:
                if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var dateValue))
                {
                    bytes = BitConverter.GetBytes(dateValue);
                }

                break;
            case ProfileParameterValueType.Double:
                // Float style with invariant culture accepts a dot decimal and an exponent, such
                // as "1.5e3".
                if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var floatValue))
                {
                    bytes = BitConverter.GetBytes(floatValue);
                }

                break;
            case ProfileParameterValueType.String:
                bytes = Encoding.Unicode.GetBytes(value);
                break;
            case ProfileParameterValueType.Binary:
                var source = value.AsSpan();
                // One byte per character is always enough, since Base64 decodes four characters to
                // at most three bytes; "AQID" fills 3 of 4 bytes and is sliced to 3. Invalid
                // Base64 yields an empty array.
                var destination = new Span<byte>(new byte[source.Length]);
                if (Convert.TryFromBase64Chars(source, destination, out var length))
                {
                    bytes = destination[..length].ToArray();
                }

                break;
        }

        return bytes;
    }
}
