/*
 * Splits a string into a list of letter runs (as strings) and digit runs (as ints), and orders
 * strings by comparing those lists token by token with MixedArrayComparer. SortByMixedArray splits
 * each input once and passes the token lists to OrderBy with that comparer. For example,
 * "file-12b" becomes ["file", 12, "b"].
 */
using System.Text;

namespace Welletec.GARVANEX.Common.CommonExtensions
{
    internal class SplitMixed
    {
        public class MixedArrayComparer : IComparer<List<object>>
        {
            /// <summary>
            /// Walks both lists in step. At the first position where they differ, numbers come
            /// before strings, numbers compare by value and strings by ordinal. A list that ends
            /// first comes first, so ["a", 2] sorts before ["a", 2, "b"], and [5] before ["x"].
            /// </summary>
            public int Compare(List<object>? x, List<object>? y)
            {
                if (x == null && y == null) return 0;
                if (x == null) return -1;
                if (y == null) return 1;

                int maxLength = Math.Max(x.Count, y.Count);

                for (int i = 0; i < maxLength; i++)
                {
                    object? xItem = i < x.Count ? x[i] : null;
                    object? yItem = i < y.Count ? y[i] : null;

                    if (xItem == null && yItem == null) continue;
                    if (xItem == null) return -1; // Меньший массив идёт раньше
                    if (yItem == null) return 1;

                    bool xIsNumber = xItem is int || xItem is long;
                    bool yIsNumber = yItem is int || yItem is long;

                    // Сравнение чисел
                    if (xIsNumber && yIsNumber)
                    {
                        // Convert.ToInt64 handles both int and long; SplitMixedArray only ever
                        // yields int.
                        int numberComparison = Convert.ToInt64(xItem).CompareTo(Convert.ToInt64(yItem));
                        if (numberComparison != 0)
                            return numberComparison;
                    }
                    // Сравнение строк
                    else if (!xIsNumber && !yIsNumber)
                    {
                        // Ordinal comparison puts uppercase before lowercase: "B" (66) precedes
                        // "a" (97).
                        int stringComparison = string.Compare(xItem.ToString(), yItem.ToString(), StringComparison.Ordinal);
                        if (stringComparison != 0)
                            return stringComparison;
                    }
                    else
                    {
                        // Числа всегда идут перед строками
                        return xIsNumber ? -1 : 1;
                    }
                }

                return 0; // Массивы равны
            }
        }

        /// <summary>
        /// Null or empty input gives an empty list. Characters that are neither letters nor digits
        /// are dropped, and they do not end a token: "ab-cd" gives ["abcd"], and "12 34" gives
        /// [1234]. A new token starts only when the kind switches between letter and digit.
        /// </summary>
        public static List<object> SplitMixedArray(string inputText)
        {
            if (string.IsNullOrEmpty(inputText))
                return new List<object>();

            var result = new List<object>();
            var currentToken = new StringBuilder();
            bool inNumberSequence = false;

            for (int i = 0; i < inputText.Length; i++)
            {
                char currentChar = inputText[i];
                bool isDigit = char.IsDigit(currentChar);
                bool isLetter = char.IsLetter(currentChar);

                // Если это цифра или буква
                if (isDigit || isLetter)
                {
                    // Проверяем, нужно ли начать новый элемент
                    if ((isDigit && !inNumberSequence && currentToken.Length > 0) ||
                        (isLetter && inNumberSequence && currentToken.Length > 0))
                    {
                        AddElement(result, currentToken.ToString(), inNumberSequence);
                        currentToken.Clear();
                    }

                    currentToken.Append(currentChar);
                    inNumberSequence = isDigit;
                }
            }

            // Добавляем последний элемент
            if (currentToken.Length > 0)
            {
                AddElement(result, currentToken.ToString(), inNumberSequence);
            }

            return result;
        }

        /// <summary>
        /// A digit run that int.TryParse rejects, such as "99999999999", which is too large for
        /// int, is stored as a string. It then compares as text rather than as a number.
        /// </summary>
        private static void AddElement(List<object> result, string value, bool isNumber)
        {
            // Цифровые последовательности конвертируем в числа
            if (isNumber && int.TryParse(value, out int number))
            {
                result.Add(number);
            }
            else
            {
                result.Add(value);
            }
        }

        /// <summary>
        /// OrderBy is a stable sort, so strings with equal token lists keep their input order. Null
        /// strings split to empty lists and sort first.
        /// </summary>
        public static List<string> SortByMixedArray(List<string> strings)
        {
            return strings
                .Select(s => new { Original = s, MixedArray = SplitMixedArray(s) })
                .OrderBy(x => x.MixedArray, new MixedArrayComparer())
                .Select(x => x.Original)
                .ToList();
        }
    }
}
