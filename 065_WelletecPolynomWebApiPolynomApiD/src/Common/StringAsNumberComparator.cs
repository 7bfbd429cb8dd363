using Welletec.Polynom.Api;

namespace Welletec.Polynom.Web.Api.PolynomApiDataSource.Common
{
    /// <summary>
    /// Компаратор объектов иерархии по имени
    /// </summary>
    public class StringAsNumberComparator : System.Collections.Generic.IComparer<ILinkable>
    {
        /// <summary>
        /// Сравнение объектов иерархии
        /// </summary>
        /// <param name="x">Объект 1</param>
        /// <param name="y">Объект 2</param>
        /// <returns>Результат сравнения</returns>
        public int Compare(ILinkable x, ILinkable y)
        {
            // The cast throws InvalidCastException when the linked element has no changeable name;
            // a null item gives a null name, which then compares equal to anything.
            var xName = x is null ? null : x.LinkedElement.Name;
            var yName = y is null ? null : y.LinkedElement.Name;
            return Compare(xName, yName);
        }

        /// <summary>
        /// Сравнение строк
        /// </summary>
        /// <param name="s1">Строка 1</param>
        /// <param name="s2">Строка 2</param>
        /// <returns>Результат сравнения</returns>
        private int Compare(string s1, string s2)
        {
            // A null name on either side makes the pair equal, so the comparer is not a strict
            // total order when nulls are present.
            if (s1 == null || s2 == null)
            {
                return 0;
            }

            return CompareWithNumberParts(s1, s2);
        }

        /// <summary>
        /// Сравнение строк, в том числе содержащих числовые фрагменты
        /// </summary>
        /// <param name="s1">Строка 1</param>
        /// <param name="s2">Строка 2</param>
        /// <returns>Результат сравнения</returns>
        private static int CompareWithNumberParts(string s1, string s2)
        {
            // The strings are split into alternating runs of number characters (digits, '.' and
            // ',') and other characters. Each pair of runs is compared in turn: "item9" sorts
            // before "item10" because 9 < 10 as numbers.
            int len1 = s1.Length;
            int len2 = s2.Length;
            int marker1 = 0;
            int marker2 = 0;

            // Walk through two the strings with two markers.
            while (marker1 < len1 && marker2 < len2)
            {
                // The first character of each run decides its kind. Runs of different kinds on the
                // two sides fall through to the text comparison.
                char ch1 = s1[marker1];
                char ch2 = s2[marker2];

                // Создаём массивы для анализываемого фрагмента строки
                char[] space1 = new char[len1];
                int loc1 = 0;

                char[] space2 = new char[len2];
                int loc2 = 0;

                // Считываем фрагмент строки до тех пор, пока есть совпадения:
                // если начали считывание с буквы, пока не будет цифры - фрагмент буквенный;
                // если начали с цифры, до тех пор, пока не буква - фрагмент числовой.
                do
                {
                    // The buffer has the length of the whole string, so the unused tail stays '\0'
                    // and becomes part of str1 below.
                    space1[loc1++] = ch1;
                    marker1++;

                    if (marker1 >= len1)
                    {
                        break;
                    }

                    ch1 = s1[marker1];
                }
                while (IsNumberPart(ch1) == IsNumberPart(space1[0]));

                do
                {
                    space2[loc2++] = ch2;
                    marker2++;

                    if (marker2 >= len2)
                    {
                        break;
                    }

                    ch2 = s2[marker2];
                }
                while (IsNumberPart(ch2) == IsNumberPart(space2[0]));

                // Если считали цифровые последовательности — привести их к декадному числу
                string str1 = new string(space1);
                string str2 = new string(space2);

                int rs;
                // Both runs must be numeric and both must parse. A run such as "1,2" or "1.2.3"
                // can fail to parse and then falls back to text comparison. Parsing uses the
                // current culture's decimal separator.
                if (IsNumberPart(space1[0]) && IsNumberPart(space2[0])
                    && double.TryParse(str1, System.Globalization.NumberStyles.AllowDecimalPoint, null, out var thisNumericChunk)
                    && double.TryParse(str2, System.Globalization.NumberStyles.AllowDecimalPoint, null, out var thatNumericChunk))
                {
                    rs = thisNumericChunk.CompareTo(thatNumericChunk);
                }
                else
                {
                    // В противном случае просто сравнить строки алфавитно
                    rs = string.Compare(str1, str2);
                }

                // The first pair of runs that differs decides the result. Equal runs continue the
                // walk.
                if (rs != 0)
                {
                    return rs;
                }
            }

            // When every compared run is equal, the shorter string sorts first, e.g. "a1" before
            // "a1b".
            return len1 - len2;
        }

        /// <summary>
        /// Проверка, является ли символ частью числа
        /// </summary>
        /// <param name="ch">Требуемый символ</param>
        /// <returns>Результат проверки</returns>
        private static bool IsNumberPart(char ch)
        {
            // ',' and '.' count as number characters, so "1.5" is read as one numeric run.
            return char.IsDigit(ch)
                   || ch == '.'
                   || ch == ',';
        }
    }
}
