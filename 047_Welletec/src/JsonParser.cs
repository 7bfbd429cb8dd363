using System.Collections;
using System.Globalization;
using System.Text;

namespace Welletec
{
    /// <summary>
    /// Разбор JSON в простые объекты: объект - Dictionary&lt;string, object&gt;, массив - ArrayList,
    /// число - long (целое) или double, строка, bool, null. Запятая перед '}' или ']' допускается.
    /// </summary>
    public static class JsonParser
    {
        public static object Decode(string json)
        {
            if (json == null)
            {
                throw new ArgumentNullException(nameof(json));
            }

            int index = 0;
            var value = ParseValue(json, ref index);
            SkipWhiteSpace(json, ref index);
            if (index != json.Length)
            {
                throw new FormatException($"Unexpected character at position {index}.");
            }

            return value;
        }

        private static object ParseValue(string json, ref int index)
        {
            SkipWhiteSpace(json, ref index);
            if (index >= json.Length)
            {
                throw new FormatException("Unexpected end of JSON.");
            }

            switch (json[index])
            {
                case '{':
                    return ParseObject(json, ref index);
                case '[':
                    return ParseArray(json, ref index);
                case '"':
                    return ParseString(json, ref index);
            }

            if (Match(json, ref index, "true")) return true;
            if (Match(json, ref index, "false")) return false;
            if (Match(json, ref index, "null")) return null;

            return ParseNumber(json, ref index);
        }

        private static Dictionary<string, object> ParseObject(string json, ref int index)
        {
            var result = new Dictionary<string, object>();
            index++;
            while (true)
            {
                SkipWhiteSpace(json, ref index);
                if (index < json.Length && json[index] == '}')
                {
                    index++;
                    return result;
                }

                if (index >= json.Length || json[index] != '"')
                {
                    throw new FormatException($"Property name expected at position {index}.");
                }

                var name = ParseString(json, ref index);
                SkipWhiteSpace(json, ref index);
                Expect(json, ref index, ':');
                result[name] = ParseValue(json, ref index);
                SkipWhiteSpace(json, ref index);
                if (index < json.Length && json[index] == ',')
                {
                    index++;
                }
                else if (index >= json.Length || json[index] != '}')
                {
                    throw new FormatException($"',' or '}}' expected at position {index}.");
                }
            }
        }

        private static ArrayList ParseArray(string json, ref int index)
        {
            var result = new ArrayList();
            index++;
            while (true)
            {
                SkipWhiteSpace(json, ref index);
                if (index < json.Length && json[index] == ']')
                {
                    index++;
                    return result;
                }

                result.Add(ParseValue(json, ref index));
                SkipWhiteSpace(json, ref index);
                if (index < json.Length && json[index] == ',')
                {
                    index++;
                }
                else if (index >= json.Length || json[index] != ']')
                {
                    throw new FormatException($"',' or ']' expected at position {index}.");
                }
            }
        }

        private static string ParseString(string json, ref int index)
        {
            var sb = new StringBuilder();
            index++;
            while (index < json.Length)
            {
                var c = json[index++];
                if (c == '"')
                {
                    return sb.ToString();
                }

                if (c != '\\')
                {
                    sb.Append(c);
                    continue;
                }

                if (index >= json.Length)
                {
                    break;
                }

                c = json[index++];
                switch (c)
                {
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'u':
                        if (index + 4 > json.Length)
                        {
                            throw new FormatException("Invalid \\u escape.");
                        }

                        sb.Append((char)int.Parse(json.Substring(index, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        index += 4;
                        break;
                    default: sb.Append(c); break;
                }
            }

            throw new FormatException("Unterminated string.");
        }

        private static object ParseNumber(string json, ref int index)
        {
            int start = index;
            while (index < json.Length && "+-0123456789.eE".IndexOf(json[index]) >= 0)
            {
                index++;
            }

            var text = json.Substring(start, index - start);
            if (long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out var integer))
            {
                return integer;
            }

            if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return number;
            }

            throw new FormatException($"Invalid value at position {start}.");
        }

        private static bool Match(string json, ref int index, string literal)
        {
            if (string.CompareOrdinal(json, index, literal, 0, literal.Length) != 0)
            {
                return false;
            }

            index += literal.Length;
            return true;
        }

        private static void Expect(string json, ref int index, char c)
        {
            if (index >= json.Length || json[index] != c)
            {
                throw new FormatException($"'{c}' expected at position {index}.");
            }

            index++;
        }

        private static void SkipWhiteSpace(string json, ref int index)
        {
            while (index < json.Length && char.IsWhiteSpace(json[index]))
            {
                index++;
            }
        }
    }
}
