/*
 * Sorts strings by a key built once per string: SplitMixed.SplitMixedArray cuts each string into
 * letter runs and digit runs, and the key puts the letter runs in one array and the parsed numbers
 * in another, each in their original order. Keys are compared on all letter runs first (ordinal),
 * then on the numbers, then on the token count, so where letters sit relative to digits is
 * ignored. For example, "a10" and "a9" tie on "a", then 9 < 10 puts "a9" first.
 */
namespace Welletec.GARVANEX.Common.CommonExtensions
{
    public class OptimizedSorter
    {
        public static List<string> SortStrings(List<string> strings)
        {
            // Each string is paired with its key so that splitting happens once per string, not
            // once per comparison.
            var sortKeys = strings.Select(s => (s, key: ComputeSortKey(s))).ToList();
            // List.Sort is not stable, so strings whose keys compare equal, such as "a-1" and
            // "a1", may come out in either order.
            sortKeys.Sort((a, b) => CompareSortKeys(a.key, b.key));
            return sortKeys.Select(x => x.s).ToList();
        }

        private static SortKey ComputeSortKey(string input)
        {
            var elements = SplitMixed.SplitMixedArray(input);
            var stringParts = new List<string>();
            var numbers = new List<int>();

            foreach (var element in elements)
            {
                // Digit runs too long for int stay strings in SplitMixed, so they are compared
                // here as letter runs.
                if (element is int number)
                    numbers.Add(number);
                else
                    stringParts.Add(element.ToString());
            }

            return new SortKey
            {
                StringParts = stringParts.ToArray(),
                Numbers = numbers.ToArray(),
                TotalElements = elements.Count()
            };
        }

        /// <summary>
        /// A null or empty string has empty arrays and zero elements, so it sorts before any string
        /// with at least one token.
        /// </summary>
        private static int CompareSortKeys(SortKey a, SortKey b)
        {
            // Сравниваем строковые части
            int stringComparison = Math.Min(a.StringParts.Length, b.StringParts.Length);
            for (int i = 0; i < stringComparison; i++)
            {
                int strResult = string.Compare(a.StringParts[i], b.StringParts[i], StringComparison.Ordinal);
                if (strResult != 0) return strResult;
            }

            // Сравниваем числовые части
            int numberComparison = Math.Min(a.Numbers.Length, b.Numbers.Length);
            for (int i = 0; i < numberComparison; i++)
            {
                int numResult = a.Numbers[i].CompareTo(b.Numbers[i]);
                if (numResult != 0) return numResult;
            }

            // Длина
            return a.TotalElements.CompareTo(b.TotalElements);
        }

        private class SortKey
        {
            public string[] StringParts { get; set; } = Array.Empty<string>();
            public int[] Numbers { get; set; } = Array.Empty<int>();
            public int TotalElements { get; set; }
        }
    }
}
