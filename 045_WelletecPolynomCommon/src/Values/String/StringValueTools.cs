using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Welletec.Polynom.Common.Values.String
{
    /// <summary>
    ///Класс с набором свойств и методов для строковых значений
    /// </summary>
    public static class StringValueTools
    {
        /// <summary>
        /// Сравнивает строковые значения на равенство с учетом регистра
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns><c>true</c> - если <c>left</c> равно <c>right</c>, иначе - false</returns>
        public static bool Equal(IStringValue left, IStringValue right)
            => left.Value == right.Value;

        /// <summary>
        /// Сравнивает строковые значения
        /// <remarks>При сортировке уважает натуральный порядок сортировки (1,2..9,10,.. вместо 1,10,11..2,20...), игнорируя регистр</remarks>
        /// </summary>
        /// <param name="left">Значение слева</param>
        /// <param name="right">Значение справа</param>
        /// <returns>меньше нуля, если left &lt; right, больше нуля, если left &gt; right</returns>
        public static int Compare(IStringValue left, IStringValue right)
            => NaturalSortOrderCompare(left.Value, right.Value);

        /// <summary>
        /// Регулярное выражение для определения натурального порядка сортировки строк
        /// </summary>
        private static readonly Regex NaturalSortOrderRegex = new Regex("(?<=\\D)(?=\\d)|(?<=\\d)(?=\\D)", RegexOptions.Compiled);

        /// <summary>
        /// Функция сравнения двух строковых выражений с целью определения порядка сортировки в натуральном порядке
        /// </summary>
        /// <param name="x">Левая строка для сравнения</param>
        /// <param name="y">Правая строка для сравнения</param>
        /// <returns>Результат сравнения</returns>
        public static int NaturalSortOrderCompare(string x, string y)
        {
            if (x == null || y == null)
                return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
            // Lowercasing uses the current culture, while later comparisons use the invariant
            // culture; null strings are ordered before this point.
            x = x.ToLower();
            y = y.ToLower();

            // When one string is a prefix of the other, the shorter one sorts first, for example
            // "ab" before "ab1".
            if (string.Compare(x, 0, y, 0, Math.Min(x.Length, y.Length)) == 0)
            {
                if (x.Length == y.Length) return 0;
                if (x.Length >= y.Length) return 1;
                return -1;
            }
            // The regex splits at every digit/non-digit boundary, for example "file10b" becomes
            // "file", "10", "b".
            var xParts = NaturalSortOrderRegex.Split(x);
            var yParts = NaturalSortOrderRegex.Split(y);

            var num = xParts.Length > yParts.Length ? yParts.Length : xParts.Length;

            for (var i = 0; i < num; i++)
            {
                var res = NaturalSortOrderPartCompare(xParts[i], yParts[i]);
                if (res != 0)
                {
                    return res;
                }
            }
            // If all shared parts match, the whole strings decide, for example "a01" against "a1".
            return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Функция для сравнения двух строк с целью определения натурального порядка сортировки
        /// <remarks>При сортировке строк с цифрами используется натуральный порядок сортировки: 1,2,9,10,..20,21... вместо 1,10,11,20,2,20,21...</remarks>
        /// </summary>
        /// <param name="x">Левая строка для сравнения</param>
        /// <param name="y">Правая строка для сравнения</param>
        /// <returns>Результат сравнения</returns>
        private static int NaturalSortOrderPartCompare(string x, string y)
        {
            // Both parts must parse as int to be compared as numbers, so a digit run too large for
            // int falls back to text comparison.
            if (int.TryParse(x, out var valx) && int.TryParse(y, out var valy))
            {
                return valx.CompareTo(valy);
            }
            return string.Compare(x, y, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Возвращает массив байтов, соответствующий строчному значению
        /// </summary>
        /// <param name="stringValue">Значение строки</param>
        /// <returns>Массив байтов, соответствующий строчному значению</returns>
        public static byte[] GetBytes(IStringValue stringValue)
        {
            var value = stringValue.Value;
            if (value == null) return null;
            return Encoding.UTF8.GetBytes(value);
        }
    }
}
