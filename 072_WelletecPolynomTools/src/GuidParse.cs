/*
 * Converts between Guid values and several string forms. A 22-character text encoding packs the
 * GUID's four 32-bit words into 6-bit symbols, and ConvertInt and DeconvertInt map each symbol to
 * and from a character. ConvertMaterialsGuid rebuilds a Guid from 32 hex digits or from an int.
 * ConvertPartLibGuid strips a known prefix and hashes the rest into a Guid through FastMd5.
 */
namespace Welletec.Polynom.Tools
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Welletec.Polynom.Common.Hashes;

    /// <summary>
    /// Работа со GUID.
    /// </summary>.
    public static class GuidParse
    {
        /// <summary>
        /// Конвертация unireference GUID.
        /// </summary>
        /// <param name="item">Строка unireference GUID.</param>
        /// <returns>Unireference GUID.</returns>
        public static Guid ConvertUnireferenceGuid(string item)
        {
            var bytes = Encoding.ASCII.GetBytes(item);

            // Short input is padded with zero bytes to 22. DeconvertInt maps a zero byte to 4 (0 -
            // 48 + 52), so missing characters are read as that symbol rather than as zero.
            // Characters beyond the 22nd are ignored.
            while (bytes.Length < 22)
            {
                Array.Resize(ref bytes, 22);
            }

            // Each word takes five 6-bit symbols at shifts 26, 20, 14, 8 and 2, which fills its
            // top 30 bits. The two lowest bits stay zero here.
            var data1 = (DeconvertInt(bytes[0]) << 26) | (DeconvertInt(bytes[1]) << 20) | (DeconvertInt(bytes[2]) << 14) | (DeconvertInt(bytes[3]) << 8) | (DeconvertInt(bytes[4]) << 2);
            var data2 = (DeconvertInt(bytes[5]) << 26) | (DeconvertInt(bytes[6]) << 20) | (DeconvertInt(bytes[7]) << 14) | (DeconvertInt(bytes[8]) << 8) | (DeconvertInt(bytes[9]) << 2);
            var data3 = (DeconvertInt(bytes[10]) << 26) | (DeconvertInt(bytes[11]) << 20) | (DeconvertInt(bytes[12]) << 14) | (DeconvertInt(bytes[13]) << 8) | (DeconvertInt(bytes[14]) << 2);
            var data4 = (DeconvertInt(bytes[15]) << 26) | (DeconvertInt(bytes[16]) << 20) | (DeconvertInt(bytes[17]) << 14) | (DeconvertInt(bytes[18]) << 8) | (DeconvertInt(bytes[19]) << 2);
            // Only data4 gets its low two bits, taken from the last character (index 21); the
            // character at index 20 is not read.
            data4 |= (DeconvertInt(bytes[21]) & 0x3);

            var resultBytes = new List<byte>();
            // BitConverter uses the machine's byte order, the same one
            // ConvertUnireferenceOriginalGuid used to split the Guid, so both directions agree on
            // one machine.
            resultBytes.AddRange(BitConverter.GetBytes(data1));
            resultBytes.AddRange(BitConverter.GetBytes(data2));
            resultBytes.AddRange(BitConverter.GetBytes(data3));
            resultBytes.AddRange(BitConverter.GetBytes(data4));
            return new Guid(resultBytes.ToArray());
        }

        /// <summary>
        /// Конвертация значения.
        /// </summary>
        /// <param name="incoming">Входное значение.</param>
        /// <returns>Результат конвертации.</returns>
        private static int ConvertInt(int incoming)
        {
            // Maps a 6-bit value 0..63 to a character. 0..25 give 'a'..'z', 26..51 give 'A'..'Z',
            // 52..61 give '0'..'9', 62 gives '_' and 63 gives '.'. For example, 27 gives 'B' and
            // 55 gives '3'.
            if (incoming == 63)
            {
                return 46; // '.'
            }

            if (incoming == 62)
            {
                return 95;  // '_'
            }

            if (incoming < 26)
            {
                return incoming + 97; // 'a'
            }

            if (incoming < 52)
            {
                return incoming - 26 + 65;    // 'A'
            }

            return incoming - 52 + 48;  // '0'
        }

        /// <summary>
        /// Конвертация unireference GUID.
        /// </summary>
        /// <param name="guid">Guid.</param>
        /// <returns>Unireference GUID.</returns>
        public static string ConvertUnireferenceOriginalGuid(Guid guid)
        {
            var guidBytes = guid.ToByteArray();

            // The 16 Guid bytes are read as four 32-bit integers in the order that ToByteArray
            // returns.
            int[] intGuid =
            {
                BitConverter.ToInt32(guidBytes.Take(4).ToArray(), 0),
                BitConverter.ToInt32(guidBytes.Skip(4).Take(4).ToArray(), 0),
                BitConverter.ToInt32(guidBytes.Skip(8).Take(4).ToArray(), 0),
                BitConverter.ToInt32(guidBytes.Skip(12).Take(4).ToArray(), 0)
            };

            const int count = 4;

            var result = string.Empty;
            var index = 0;

            long fin;
            do
            {
                var iotVar = intGuid[index];
                var loopdiv = 26;
                uint mask = 0xfc000000; // 6 старших бит
                // The mask starts on the top 6 bits and moves down 6 bits each pass. loopdiv goes
                // 26, 20, 14, 8, 2, so each word gives five characters, 20 in all.
                do
                {
                    // The int and the uint mask are both widened to long, so a negative word
                    // cannot produce a negative symbol. The shifted value is always 0..63.
                    fin = iotVar & mask;
                    fin >>= loopdiv;
                    result += ((char)ConvertInt((int)fin)).ToString();

                    mask >>= 6;
                    loopdiv -= 6;
                }
                while (loopdiv >= 0);

                // The low two bits are overwritten for every word, so only the last word's bits
                // reach the two closing characters.
                fin = iotVar & 0x3;
                index++;
            }
            while (index < count);

            var temp = (int)fin;
            // The two bits are repeated three times to fill a 6-bit symbol. For example, bits 2
            // give 2 | 8 | 32 = 42, which is 'Q'; the raw 2 then gives 'c'. The result is 22
            // characters.
            fin = fin | (fin << 2) | (fin << 4);
            result += ((char)ConvertInt((byte)fin)).ToString();
            result += ((char)ConvertInt((byte)temp)).ToString();

            return result;
        }

        /// <summary>
        /// Конвертация результата.
        /// </summary>
        /// <param name="incoming">Входное значение.</param>
        /// <returns>Результат конвертации.</returns>
        private static int DeconvertInt(int incoming)
        {
            // This is the inverse of ConvertInt. It has no range check, so any other character
            // yields an out-of-range value instead of an error.
            if (incoming == 46)
            {
                return 63; // '.'
            }

            if (incoming == 95)
            {
                return 62;  // '_'
            }

            if (incoming >= 97)
            {
                return incoming - 97; // 'a'
            }

            if (incoming >= 65)
            {
                return incoming - 65 + 26;    // 'A'
            }

            return incoming - 48 + 52;  // '0'
        }

        #region Materials GUID

        /// <summary>
        /// Получить PartGUID который будет использоваться как ключ.
        /// </summary>
        /// <param name="value">Incoming value.</param>
        /// <returns>Результат конвертации.</returns>
        public static Guid ConvertMaterialsGuid(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The first character is skipped, and indices 1..32 must hold 32 hex digits, which
                // are regrouped as 8-4-4-4-12 inside braces. A shorter string throws
                // ArgumentOutOfRangeException, and a non-hex digit makes the Guid constructor
                // throw FormatException.
                var s1 = value.Substring(1, 8);
                var s2 = value.Substring(9, 4);
                var s3 = value.Substring(13, 4);
                var s4 = value.Substring(17, 4);
                var s5 = value.Substring(21, 12);
                string valueBraces = "{" + s1 + "-" + s2 + "-" + s3 + "-" + s4 + "-" + s5 + "}";

                return new Guid(valueBraces);
            }
            else
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Получить GUID Part по ManyCAD.
        /// </summary>
        /// <param name="value">Component ID.</param>
        /// <returns>Part GUID.</returns>
        public static Guid ConvertMaterialsGuid(int value)
        {
            byte[] b = new byte[16];
            // The int fills the first four bytes and the other twelve stay zero. On a
            // little-endian machine, 1 becomes 00000001-0000-0000-0000-000000000000.
            BitConverter.GetBytes(value).CopyTo(b, 0);
            return new Guid(b);
        }

        /// <summary>
        /// Получить PartGUID.
        /// </summary>
        /// <param name="value">Incoming value.</param>
        /// <returns>Результат конвертации.</returns>
        public static Guid ConvertPartLibGuid(string value)
        {
            if (value.StartsWith("PART:"))
            {
                // Splitting on the prefix and taking the first non-empty piece removes it. For
                // example, "PART:abc" hashes "abc", and a value with no known prefix is hashed
                // unchanged.
                value = value.Split(new[] { "PART:" }, StringSplitOptions.RemoveEmptyEntries)[0];
            }
            else if (value.StartsWith("SHORTLOC:"))
            {
                value = value.Split(new[] { "SHORTLOC:" }, StringSplitOptions.RemoveEmptyEntries)[0];
            }

            return FastMd5.CalculateToGuid(value);
        }

        #endregion
    }
}
