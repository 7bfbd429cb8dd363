using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Welletec.Polynom.Common.Cache;
using Welletec.Polynom.Common.Internator;

namespace Welletec.Polynom.Common
{
    /// <summary>
    /// Содержит методы для сравнения и конвертации rtf-строк
    /// </summary>
    public static class RtfValueTools
    {
        /// <summary>
        /// Кэш rtf строк и их кодировки
        /// </summary>
        private static readonly ObjectCache<int, List<Tuple<string, string>>> RtfCache = new ObjectCache<int, List<Tuple<string, string>>>(TimeSpan.FromMinutes(5), ObjectCacheOptions.None);

        /// <summary>
        /// Registers the code-page provider once per process, so that Encoding.GetEncoding can
        /// return legacy ANSI pages such as 1251 and 1252, which .NET 8 does not ship by default.
        /// </summary>
        static RtfValueTools()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Кэш специальных неалфавитных rtf-последовательностей
        /// ключ - экранированная последовательность, значение - аналогичная последовательность в чистом тексте
        /// для символов без аналогичной последовательности в простом тексте значение равно null или string.Empty
        /// </summary>
        private static readonly Dictionary<string, string> RtfSpecialCharacters = new Dictionary<string, string>
        {
            //rich text format escaped unicode single characters (not alphanumeric)
            //source: http://www.biblioscape.com/rtf15_spec.htm#Heading49
            //source: https://en.wikipedia.org/wiki/Non-breaking_space
            //source: https://ru.wikipedia.org/wiki/%D0%A8%D1%80%D0%B8%D1%84%D1%82_%D0%9C%D0%B8%D1%80%D0%B0
            //source: http://txt2rtf.sourceforge.net/instruction/escape.html
            {"par", ""}, //абзацный отступ
            {"tab", " " }, //табуляция
            {"emdash", "—"}, //длинное тире
            {"endash", "–"}, //короткое тире
            {"emspace", "\u2003"}, //не разрывной пробел (широкий)
            {"enspace", "\u2002"}, //не разрывной пробел (узкий)
            {"qmspace", "\u2005"}, //не разрывной пробел указанной ширины
            {"bullet", "•"}, //маркер списка
            {"lquote", "‘"}, //одиночная кавычка открывающая
            {"rquote", "’"}, //одиночная кавычка закрывающая
            {"ldblquote", "“"}, //двойная кавычка открывающая
            {"rdblquote", "”"}, //двойная кавычка закрывающая
        };

        /// <summary>
        /// Проверяет что строка содержит текст в формате RTF
        /// </summary>
        /// <param name="text">Строка для проверки</param>
        /// <returns><c>True</c> - если строка текст в rtf формате, иначе - false</returns>
        public static bool IsRtf(string text)
        {
            // Only the opening "{\rtf" prefix is checked, so leading whitespace or any other
            // prefix makes the text count as plain.
            return !string.IsNullOrEmpty(text) && text.StartsWith("{\\rtf"); //source: http://www.biblioscape.com/rtf15_spec.htm#Heading49
        }

        /// <summary>
        /// Конвертирует текст в строку в формате RTF
        /// </summary>
        /// <param name="text">Исходный текст</param>
        /// <returns>Возвращает тот же текст, если он уже в RTF</returns>
        public static string ToRtf(this string text)
        {
            if (text == null) return null;
            if (IsRtf(text)) return text;
            // Only "\r\n" splits lines; a lone "\n" or "\r" falls into the default branch and is
            // written as a hex escape inside the same paragraph.
            var lines = text.Split(new[] {"\r\n"}, StringSplitOptions.None);
            var sb = new StringBuilder();
            // The header declares code page 1251; only control characters become \'hh escapes
            // below, and their codes are the same in 1251.
            sb.Append("{\\rtf1\\ansi\\ansicpg1251\\deff0\\nouicompat\\deflang1049\\pard\\sa000\\sl276\\slmult1\\f0\\fs22 ");
            foreach (var line in lines)
            {
                sb.Append("{\\pard ");
                foreach (var c in line)
                {
                    switch (c)
                    {
                        case '\\':
                        case '{':
                        case '}':
                            // Backslash and braces are RTF syntax, so they must be escaped or the
                            // reader would take them as control words or groups.
                            sb.Append("\\").Append(c);
                            break;
                        default:
                            // Control characters become \'hh, for example a tab (9) becomes \'09.
                            if (c < 32)
                            {
                                sb.Append("\\").Append($"'{(int)c:x2}"); //source: http://www.biblioscape.com/rtf15_spec.htm#Heading16
                            }
                            else if (c <= 127)
                            {
                                sb.Append(c);
                            }
                            else
                            {
                                sb.Append("\\u").Append((short)c).Append("?"); //source: http://www.biblioscape.com/rtf15_spec.htm#Heading24
                            }
                            break;
                    }
                }
                // Each input line is its own {\pard ...\par} group, so an empty input still yields
                // one empty paragraph.
                sb.Append("\\par}");
            }
            sb.AppendLine("}");
            return sb.ToString();
        }

        /// <summary>
        /// Конвертирует текст в формате RTF в простой текст
        /// </summary>
        /// <param name="text">Текст в реч формате</param>
        /// <returns>Возвращает тот же текст, если он в не в RTF</returns>
        public static string ToPlainText(this string text)
        {
            if (text == null) return null;
            return IsRtf(text) ? RtfToPlainText(text) : text;
        }

        /// <summary>
        /// Сравнивает значения RTF-строк, знает, что она в RTF формате, поэтому нет смыла
        /// сравнивать форматированные строки, т.к. в них может быть много форматирования,
        /// а сравнение происходит с учетом культуры пользователя
        /// Если нужно не чувтсвительное к регистру сравнение, то нужно конвертировать
        /// RichTextboxEx.RtfToPlainText(leftValue).ToUpper() по обоим значениям, и только
        /// потом сравнивать
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>Возвращает true, если строки равны, иначе - false</returns>
        public static bool Equal(IRtfValue left, IRtfValue right)
            => string.Equals(left.Value, right.Value, StringComparison.CurrentCulture);

        /// <summary>
        /// Сравнивает простые тексты в RTF-строках, знает, что она в RTF формате, поэтому нет
        /// смыла сравнивать форматированные строки, т.к. в них может быть много форматирования,
        /// а сравнение происходит с учетом культуры пользователя
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IRtfValue left, IRtfValue right)
        {
            var s1 = left.PlainText;
            var s2 = right.PlainText;
            return string.Compare(s1, s2, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Проверяет, является ли указанный символ RTF-управляющим символом
        /// </summary>
        /// <param name="c">Проверяемый символ</param>
        /// <returns>Возвращает true, если символ является RTF-управляющим, иначе - false</returns>
        private static bool IsRtfControlChar(char c) => c >= 'A' && c <= 'Z' || c >= 'a' && c <= 'z';

        /// <summary>
        /// Проверяет, является ли указанный символ RTF-числовым символом
        /// </summary>
        /// <param name="c">Проверяемый символ</param>
        /// <returns>Возвращает true, если символ является RTF-числовым, иначе - false</returns>
        private static bool IsRtfNumericChar(char c) => char.IsDigit(c) || c == '-';

        /// <summary>
        /// Добавляет символ в простой текст
        /// </summary>
        /// <param name="sb">Текущий простой текст</param>
        /// <param name="c">Символ для добавления</param>
        /// <param name="newParagraph">Если true, то перед символом будет добавлен пробел</param>
        private static void RtfAppendChar(StringBuilder sb, char c, ref bool newParagraph)
        {
            if (newParagraph) sb.Append(" ");
            newParagraph = false;
            sb.Append(c);
        }

        /// <summary>
        /// Добавляет строку в простой текст
        /// </summary>
        /// <param name="sb">Текущий простой текст</param>
        /// <param name="s">Строка для добавления</param>
        /// <param name="newParagraph">Если true, то перед символом будет добавлен пробел</param>
        private static void RtfAppendString(StringBuilder sb, string s, ref bool newParagraph)
        {
            if (newParagraph) sb.Append(" ");
            newParagraph = false;
            sb.Append(s);
        }

        /// <summary>
        /// Строка RTF экранированной группы
        /// </summary>
        private class GroupEntry
        {
            /// <summary>
            /// Инициализирует новый экземпляр <see cref="GroupEntry"/> класса.
            /// </summary>
            /// <param name="ignore">Если <c>true</c>, то группа будет проигнорирована.</param>
            public GroupEntry(bool ignore) => Ignore = ignore;
            /// <summary>
            /// Если <c>true</c>, то группа будет проигнорирована.
            /// </summary>
            public bool Ignore { get; }
        }

        /// <summary>
        /// Конвертирует текст в формате RTF в простой текст
        /// </summary>
        /// <param name="rtf">Текст в реч формате</param>
        /// <returns>Строка с простым текстом</returns>
        private static string InnerRtfToPlainText(string rtf)
        {
            // Bytes from \'hh escapes are decoded with 1252 until an \ansicpg or \lang word
            // switches the encoding.
            var currentEncoding = Encoding.GetEncoding(1252);
            var defaultEncoding = currentEncoding;
            var text = new StringBuilder(rtf.Length);
            // Every '{' pushes the ignore state in force before the group, and the matching '}'
            // restores it, so \* and \fonttbl only hide their own group.
            var callbackStack = new Stack<GroupEntry>();
            var i = 0;
            var ignore = false;
            var newParagraph = false;
            for (; i < rtf.Length; i++)
            {
                var c = rtf[i];
                if (!ignore && c == '\\')
                {
                    // A backslash as the last character makes rtf[++i] index past the end and
                    // throw.
                    c = rtf[++i];
                    switch (c)
                    {
                        case '\\':
                        case '{':
                        case '}':
                            RtfAppendChar(text, c, ref newParagraph);
                            continue;
                        // \* marks an optional destination, and everything up to the closing brace
                        // of its group is dropped.
                        case '*': //опциональный символ - игнорируем
                            ignore = true;
                            continue;
                        case '~': //неразрывный пробел - аналог updblhyphen
                            RtfAppendChar(text, (char)160, ref newParagraph);
                            continue;
                        case '\'':
                            // The two characters after \' are read as one hex byte, for example
                            // \'e9 under 1252 gives 'é'; fewer than two remaining characters
                            // throw.
                            var hex = rtf.Substring(++i, 2);
                            var bytes = new[] { byte.Parse(hex, NumberStyles.HexNumber) };
                            RtfAppendString(text, currentEncoding.GetString(bytes), ref newParagraph);
                            i++;
                            continue;
                        default:
                            // A control symbol that is not a letter and not handled above is
                            // skipped together with its single character.
                            if (!IsRtfControlChar(c))
                            {
                                continue;
                            }
                            var chPos = i;
                            while (++i < rtf.Length)
                            {
                                c = rtf[i];
                                if (!IsRtfControlChar(c))
                                {
                                    break;
                                }
                            }
                            var rtCh = rtf.Substring(chPos, i - chPos);                         
                            string rtChValue;
                            if (RtfSpecialCharacters.TryGetValue(rtCh, out rtChValue)) //rtf буквенных символы
                            {
                                if (c == '{' || c == '}' || c == '\\')
                                {
                                    i--; //return for next loop
                                }
                                // Words such as \par map to an empty value; they emit nothing now
                                // but make the next appended text start with a space.
                                if (string.IsNullOrEmpty(rtChValue)) //специальные символы: неразрывный пробел, конец
                                {                                                   //абзаца, линия конца страницы, линия
                                                                    //пустой ячейки (сделать табуляцию вправо к следующей границе ячейки)
                                    newParagraph = true;
                                    continue;
                                }
                                RtfAppendString(text, rtChValue, ref newParagraph);
                                continue;
                            }
                            var param = 0; //rtf-параметр;
                            if (IsRtfNumericChar(c))
                            {
                                var paramPos = i;
                                while (++i < rtf.Length)
                                {
                                    c = rtf[i];
                                    if (!IsRtfNumericChar(c))
                                    {
                                        break;
                                    }
                                }
                                // An overly long digit run makes int.Parse overflow and throw.
                                param = int.Parse(rtf.Substring(paramPos, i - paramPos));
                                if (param < 0)
                                {
                                    param += 65536;
                                }
                            }
                            switch (rtCh)
                            {
                                case "ansicpg":
                                    try
                                    {
                                        currentEncoding = Encoding.GetEncoding(param);
                                    }
                                    catch (Exception)
                                    {
                                        currentEncoding = defaultEncoding;
                                    }
                                    break;
                                case "lang":
                                    try
                                    {
                                        var ci = CultureInfo.GetCultureInfo(param);
                                        currentEncoding = Encoding.GetEncoding(ci.TextInfo.ANSICodePage);
                                    }
                                    catch (Exception)
                                    {
                                        currentEncoding = defaultEncoding;
                                    }
                                    break;
                                case "u":
                                    // Surrogate code points cannot go through ConvertFromUtf32, so
                                    // they are appended as a single char; other values above
                                    // 0x10FFFF still throw.
                                    RtfAppendString(text, param >= 0xD800 && param <= 0xDFFF ? ((char)param).ToString() : char.ConvertFromUtf32(param), ref newParagraph);
                                    break;
                                case "fonttbl":
                                case "pict":
                                    ignore = true;
                                    break;
                            }
                            switch (c)
                            {
                                // A space after a control word is its delimiter and is consumed.
                                case ' ': //перевод строки
                                    continue;
                                case '{':
                                case '}':
                                case '\\':
                                    // A brace or backslash ending the word is stepped back onto,
                                    // so the next loop pass handles it.
                                    i--; //return for next loop
                                    continue;
                            }
                            continue;
                    }
                }
                // Characters below 32, such as raw CR and LF in the source, never reach the
                // output.
                if ((int)c >= 32)
                {
                    switch (c)
                    {
                        case '{':
                            callbackStack.Push(new GroupEntry(ignore));
                            continue;
                        case '}':
                            // An unbalanced '}' makes Pop throw on an empty stack.
                            ignore = callbackStack.Pop().Ignore;
                            continue;
                    }
                    if (!ignore)
                    {
                        RtfAppendChar(text, c, ref newParagraph);
                    }
                }
            }
            return text.ToString();
        }

        /// <summary>
        /// Конвертирует текст в формате RTF в простой текст
        /// </summary>
        /// <param name="rtf">Текст в реч формате</param>
        /// <returns>Строка с простым текстом</returns>
        public static string RtfToPlainText(string rtf)
        {
            if (rtf == null) return null;
            // Entries are keyed by string hash and hold a list so that colliding strings keep
            // separate results; a hit is confirmed by full string equality.
            var hashCode = rtf.GetHashCode();
            List<Tuple<string, string>> rtfs;
            if (RtfCache.TryGet(hashCode, out rtfs))
            {
                var tuple = rtfs?.FirstOrDefault(t => t.Item1 == rtf);
                if (tuple != null)
                {
                    return tuple.Item2;
                }
            }
            // Results are interned so that repeated texts share one string instance.
            var s = StringInternator.Instance.Add(InnerRtfToPlainText(rtf));
            if (rtfs == null)
            {
                rtfs = new List<Tuple<string, string>>();
            }
            // The list is mutated in place and Set is called again; no lock is taken, so
            // concurrent callers may share one list.
            rtfs.Add(new Tuple<string, string>(rtf, s));
            RtfCache.Set(hashCode, rtfs);
            return s;
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий rtf-значению
        /// </summary>
        /// <param name="rtfValue">Значение rtf</param>
        /// <returns>Массив байтов, соответствующий rtf-значению</returns>
        public static byte[] GetBytes(IRtfValue rtfValue)
        {
            var value = rtfValue.Value;
            if (value == null) return null;
            return Encoding.UTF8.GetBytes(value);
        }
    }
}
